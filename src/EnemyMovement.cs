/*
 * Moves an enemy forward along z by its speed plus a boost, never letting it fall more than
 * MaxDistance behind the player, and wobbles it randomly around that moving center. center carries
 * the forward progress and offset the wobble; BoostSpeed and Teleport let other scripts change the
 * boost and the center.
 */
using UnityEngine;

public class EnemyMovement : MonoBehaviour {
    private const float radius = 0.32f;
    public float MovementSpeed;
    public float MaxDistance = 10f;
    private Transform player;
    private Vector3 center;
    private Vector3 offset;
    private Vector3 velocity;

    private float currSpeedBoost;
    private float tarSpeedBoost = 0f;
    private float boostTime = 0f;

	// Use this for initialization
	void Start () {
        player = FindObjectOfType<PlayerMovement>().transform;
        center = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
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

        // The speed term is scaled against 0.016 s, so at 60 fps MovementSpeed is added about once
        // a frame; the boost is added per frame and is not scaled by time.
        center.z += MovementSpeed * Time.deltaTime / 0.016f + currSpeedBoost;
        if (player.position.z - center.z > MaxDistance)
            center.z = player.position.z - MaxDistance;

        velocity.x += Random.Range(-0.004f, 0.004f);
        velocity.z += Random.Range(-0.004f, 0.004f);
        offset += velocity * Time.deltaTime / 0.016f;
        // Clamping to 0.32 and zeroing velocity keeps the random walk close to center; for
        // example, an offset of length 0.4 is pulled back to 0.32.
        if (offset.magnitude > radius)
        {
            offset = offset.normalized * radius;
            velocity = Vector3.zero;
        }

        transform.position = center + offset;
	}

    public void BoostSpeed(float amount, float time)
    {
        tarSpeedBoost = amount;
        boostTime = time;
    }

    public void Teleport(Vector3 pos)
    {
        center = pos;
    }
}
