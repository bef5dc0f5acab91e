/*
 * Holds the player's single item and single shield, uses the item when the Item button is pressed,
 * and redraws the labels and icons every frame from the held types. Items arrive through TakeItem
 * and shields through TakeShield, and each one destroys the item or shield held before it.
 * Collisions with the player are passed to the shield's DoEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour {
    public Text ItemLbl;
    public Text ShieldLbl;
    public Image ItemImg;
    public Image ShieldImg;
    public Transform ShieldHolder;
    public Sprite[] Icons;

    private Items.BaseEffect currItem;
    private Shields.BaseEffect currShield;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if ((Input.GetButtonDown("Item")) && (currItem != null))
        {
            // The item acts on this object's parent, the player root, and is then dropped from the
            // slot.
            currItem.DoEffect(transform.parent.gameObject);
            currItem = null;
        }

        if (currItem == null)
            ItemLbl.text = "Item: none";
        else if (currItem is Items.FreezeEffect)
            ItemLbl.text = "Item: Freeze";
        else if (currItem is Items.EMPEffect)
            ItemLbl.text = "Item: EMP";
        else if (currItem is Items.GrowTreeEffect)
            ItemLbl.text = "Item: Seeds";
        else
            ItemLbl.text = "Item: huh?!";

        if (currShield == null)
            ShieldLbl.text = "Shield: none";
        else if (currShield is Shields.WindEffect)
            ShieldLbl.text = "Shield: Wind";
        else if (currShield is Shields.IceEffect)
            ShieldLbl.text = "Shield: Ice";
        else
            ShieldLbl.text = "Shield: huh?!";

        ItemImg.enabled = (currItem != null);
        // Icons are indexed as 0 Freeze, 3 EMP, 2 Seeds, 4 Wind and 1 Ice; any other held type
        // keeps the previous sprite.
        if (currItem is Items.FreezeEffect)
            ItemImg.sprite = Icons[0];
        else if (currItem is Items.EMPEffect)
            ItemImg.sprite = Icons[3];
        else if (currItem is Items.GrowTreeEffect)
            ItemImg.sprite = Icons[2];

        ShieldImg.enabled = (currShield != null);
        if (currShield is Shields.WindEffect)
            ShieldImg.sprite = Icons[4];
        else if (currShield is Shields.IceEffect)
            ShieldImg.sprite = Icons[1];
	}

    public void OnCollisionEnter(Collision collision)
    {
        if (currShield != null)
            currShield.DoEffect(collision.gameObject);
    }

    public void TakeItem(Items.BaseEffect item)
    {
        if (currItem != null)
            Destroy(currItem.gameObject);
        currItem = item;
    }

    public void TakeShield(GameObject shieldPrefab)
    {
        if (currShield != null)
            Destroy(currShield.gameObject);

        // The new shield is parented to ShieldHolder at its local origin, and its
        // Shields.BaseEffect becomes the current shield.
        GameObject g = (GameObject)Instantiate(shieldPrefab);
        g.transform.SetParent(ShieldHolder);
        g.transform.localPosition = Vector3.zero;
        currShield = g.GetComponent<Shields.BaseEffect>();
    }
}
