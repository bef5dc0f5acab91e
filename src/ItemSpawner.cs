/*
 * Spawns a weighted random item prefab at SpawnPoint's z every MinSpawnTime to MaxSpawnTime
 * seconds, at a whole-number x that keeps it inside PathWidth. It removes the oldest spawned item
 * once DespawnPoint passes it. Start measures each prefab's collider width and builds cumulative
 * ends from the weights.
 */
using UnityEngine;
using System;
using System.Linq;

public class ItemSpawner : MonoBehaviour {
    public GameObject[] ItemPrefabs;
    public int[] RandWeights;
    public Transform SpawnPoint;
    public Transform DespawnPoint;
    public int PathWidth;

    private int[] sizeX;
    private float[] randEnds;
    private float nextSpawnTime;
    public float MinSpawnTime = 1f;
    public float MaxSpawnTime = 4f;

	// Use this for initialization
	void Start () {
        sizeX = new int[ItemPrefabs.Length];
        for (int i = 0; i < ItemPrefabs.Length; i++)
        {
            Vector3 size = ItemPrefabs[i].GetComponent<BoxCollider>().size;
            sizeX[i] = (int)Mathf.Round(size.x);
        }

        randEnds = new float[RandWeights.Length];
        float total = RandWeights.Sum();
        for (int i = 0; i < randEnds.Length; i++)
        {
            float prev = i == 0 ? 0 : randEnds[i - 1];
            // randEnds holds running totals of the normalized weights; for example, weights 1, 1,
            // 2 give 0.25, 0.5, 1.0.
            randEnds[i] = (RandWeights[i] / total) + prev;
        }

        nextSpawnTime = UnityEngine.Random.Range(MinSpawnTime, MaxSpawnTime);

	}
	
	// Update is called once per frame
	void Update () {
        if (nextSpawnTime <= 0)
        {
            int index = 0;
            // The first end at or above rand picks the prefab, so with ends 0.25, 0.5, 1.0 a roll
            // of 0.3 picks index 1.
            float rand = UnityEngine.Random.Range(0.0f, 1.0f);
            for (int i = 0; i < randEnds.Length; i++)
            {
                if (rand <= randEnds[i])
                {
                    index = i;
                    break;
                }
            }

            GameObject g = (GameObject)Instantiate(ItemPrefabs[index]);
            g.transform.SetParent(transform);
            // The integer Range excludes its upper bound, so the + 1 lets x run from 0 to PathWidth -
            // sizeX, the last position that fits.
            g.transform.position = new Vector3(UnityEngine.Random.Range(0, PathWidth - sizeX[index] + 1), 0,
                SpawnPoint.position.z);

            
            nextSpawnTime = UnityEngine.Random.Range(MinSpawnTime, MaxSpawnTime);
        }
        else
        {
            nextSpawnTime -= Time.deltaTime;
        }

        // Only child 0 is checked, so at most one item is removed per frame, and it is the oldest
        // because new items are appended last.
        if (transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            if (DespawnPoint.position.z > child.position.z)
                Destroy(child.gameObject);
        }
	}
}
