using UnityEngine;

/// <summary>
/// Pins the local position taken at start after all Update moves in the frame.
/// </summary>
public class StickPosition : MonoBehaviour {
    private Vector3 pos;
	// Use this for initialization
	void Start () {
        pos = transform.localPosition;
	}
	
	// Update is called once per frame
	public void LateUpdate () {
        transform.localPosition = pos;
	}
}
