/*
 * Keeps two rows of wall segments, at x 0 and x WallSeparation, between DespawnPoint and
 * SpawnPoint. It appends a pair one segment length past the last pair and destroys the first pair
 * once it is passed. startZ and endZ track the z of the first and last pairs.
 */
using UnityEngine;

public class WallSpawner : MonoBehaviour {
    public GameObject WallPrefab;
    public Transform SpawnPoint;
    public Transform DespawnPoint;
    private float sizeZ;
    private float startZ;
    private float endZ;
    public int WallSeparation;
    
	// Use this for initialization
	void Start () {
        sizeZ = WallPrefab.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.z;
        startZ = transform.GetChild(0).position.z;
        endZ = transform.GetChild(transform.childCount - 1).position.z;
	}
	
	// Update is called once per frame
	void Update () {
        if (SpawnPoint.position.z > endZ + sizeZ)
        {
            endZ += sizeZ;
            GameObject leftWall = (GameObject)Instantiate(WallPrefab);
            leftWall.transform.SetParent(transform);
            leftWall.transform.position = new Vector3(0, 0, endZ);

            GameObject rightWall = (GameObject)Instantiate(WallPrefab);
            rightWall.transform.SetParent(transform);
            rightWall.transform.position = new Vector3(WallSeparation, 0, endZ);
        }

        if (DespawnPoint.position.z > startZ + sizeZ)
        {
            startZ += sizeZ;
            Destroy(transform.GetChild(0).gameObject);
            // Children come in pairs, so the first two are the oldest pair; Destroy takes effect
            // after the frame, so GetChild(1) still finds the second one.
            Destroy(transform.GetChild(1).gameObject);
        }
	}
}
