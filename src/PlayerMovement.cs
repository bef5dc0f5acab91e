/*
 * Moves the player root forward along z each frame unless IsObstructed, adding a boost that eases
 * toward its target while boostTime lasts and then decays to zero. It also slides the first child
 * between the integer lanes 0 to WallSeparation - 1 on the Left and Right buttons.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
    public float MovementSpeed;
    public int WallSeparation;
    public bool IsObstructed { get; set; }

    private Transform playerTrans;
    private float horizontalTarget;

    private float currSpeedBoost;
    private float tarSpeedBoost = 0f;
    private float boostTime = 0f;

    /// <summary>
    /// Charging needs an active boost above 0.08, so negative boosts such as shocks never count;
    /// barriers read this to decide whether the player breaks through.
    /// </summary>
    public bool IsCharging {  get { return boostTime > 0 && currSpeedBoost > 0.08f; } }

	// Use this for initialization
	void Start () {
        playerTrans = transform.GetChild(0);
        horizontalTarget = playerTrans.position.x;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetButtonDown("Right"))
            horizontalTarget++;
        if (Input.GetButtonDown("Left"))
            horizontalTarget--;
        // Extra presses at a wall are clamped away, so the target stays a whole lane index.
        horizontalTarget = Mathf.Clamp(horizontalTarget, 0, WallSeparation - 1);

        if (boostTime > 0)
        {
            boostTime -= Time.deltaTime;
            currSpeedBoost = Mathf.Lerp(currSpeedBoost, tarSpeedBoost, 0.12f);
        }
        else
        {
            currSpeedBoost = Mathf.Lerp(currSpeedBoost, 0, 0.12f);
            if (currSpeedBoost < 0.0000002f)
                currSpeedBoost = 0;
        }

        if (!IsObstructed)
        {
            float deltaZ = MovementSpeed * Time.deltaTime / 0.016f + currSpeedBoost;
            transform.Translate(0, 0, deltaZ);
        }

        Vector3 v = playerTrans.position;
        // The child eases 40% of the remaining way to its lane each frame.
        v.x = Mathf.Lerp(v.x, horizontalTarget, 0.4f);
        playerTrans.position = v;
	}

    public void BoostSpeed(float amount, float time)
    {
        tarSpeedBoost = amount;
        boostTime = time;
    }
}
