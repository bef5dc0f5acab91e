/*
 * Base for pickup items. On collision the collider's parent is taken as the player: instant items
 * apply DoEffect and destroy themselves, and the others hand themselves to the player's Inventory,
 * parent to the player and hide their children until used.
 */
using UnityEngine;

namespace Items
{
    public abstract class BaseEffect : MonoBehaviour
    {
        public bool IsInstant;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public abstract void DoEffect(GameObject player);

        void OnCollisionEnter(Collision collision)
        {
            // The colliding part is a child of the player root, and the root is what DoEffect and
            // the Inventory lookup need.
            GameObject player = collision.transform.parent.gameObject;
            
            if (IsInstant)
            {
                DoEffect(player);
                Destroy(gameObject);
            }
            else
            {
                player.GetComponentInChildren<Inventory>().TakeItem(this);
                transform.SetParent(player.transform);
                transform.position = Vector3.zero;
                foreach (Transform child in transform)
                {
                    child.gameObject.SetActive(false);
                }
            }            
        }
    }
}
