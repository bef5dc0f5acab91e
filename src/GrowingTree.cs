/*
 * Grows a tree from scale 0.1 by scaleStep each frame until it reaches targetScale, and destroys
 * it once it is behind the main camera on z.
 */
using UnityEngine;

public class GrowingTree : MonoBehaviour {
    private float scale = 0.1f;
    public float scaleStep = 0.01f;
    public float targetScale = 1f;

	// Use this for initialization
	void Start () {
        transform.localScale = new Vector3(scale, scale, scale);
	}
	
	// Update is called once per frame
	void Update () {
        if (scale < targetScale)
        {
            scale += scaleStep;
            transform.localScale = new Vector3(scale, scale, scale);
        }

        if (transform.position.z < Camera.main.transform.position.z)
            Destroy(gameObject);
	}
}
