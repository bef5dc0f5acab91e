/*
 * Keeps a strip of ground tiles between DespawnPoint and SpawnPoint. When SpawnPoint is a tile
 * length past the last tile, a tile is appended there; when DespawnPoint passes the first tile,
 * that tile is destroyed. startZ and endZ track the first and last tile z, and new tiles become
 * the last child.
 */
using UnityEngine;

public class GroundSpawner : MonoBehaviour {
    public GameObject GroundPrefab;
    public Transform SpawnPoint;
    public Transform DespawnPoint;
    private float sizeZ;
    private float startZ;
    private float endZ;

	// Use this for initialization
	void Start () {
        sizeZ = GroundPrefab.transform.GetChild(0).GetComponent<MeshRenderer>().bounds.size.z;
        startZ = transform.GetChild(0).position.z;
        endZ = transform.GetChild(transform.childCount - 1).position.z;
	}
	
	// Update is called once per frame
	void Update () {
        if (SpawnPoint.position.z > endZ + sizeZ)
        {
            endZ += sizeZ;
            GameObject g = (GameObject)Instantiate(GroundPrefab);
            g.transform.SetParent(transform);
            g.transform.position = new Vector3(0, 0, endZ);
        }

        if (DespawnPoint.position.z > startZ + sizeZ)
        {
            startZ += sizeZ;
            Destroy(transform.GetChild(0).gameObject);
        }
	}
}
