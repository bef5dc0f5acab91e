/*
 * Spawns batches of weighted random traps at SpawnPoint's z every MinSpawnTime to MaxSpawnTime
 * seconds, each at a whole-number x inside PathWidth, and removes the oldest trap once
 * DespawnPoint passes it. Start measures each prefab's collider width and builds cumulative ends
 * from the weights.
 */
using UnityEngine;
using System.Linq;

public class TrapSpawner : MonoBehaviour {
    public GameObject[] TrapPrefabs;
    public int[] RandWeights;
    public Transform SpawnPoint;
    public Transform DespawnPoint;
    public int PathWidth;

    private int[] sizeX;
    private float[] randEnds;
    private float nextSpawnTime;
    public float MinSpawnTime = 1f;
    public float MaxSpawnTime = 4f;

    public int MaxBatchSize = 2;

	// Use this for initialization
	void Start () {
        sizeX = new int[TrapPrefabs.Length];
        for (int i = 0; i < TrapPrefabs.Length; i++)
        {
            Vector3 size = TrapPrefabs[i].GetComponent<BoxCollider>().size;
            sizeX[i] = (int)Mathf.Round(size.x);
        }

        randEnds = new float[RandWeights.Length];
        float total = RandWeights.Sum();
        for (int i = 0; i < randEnds.Length; i++)
        {
            float prev = i == 0 ? 0 : randEnds[i - 1];
            // The ends are running totals of the normalized weights; for example, weights 2, 1, 1
            // give 0.5, 0.75, 1.0, and a roll picks the first end at or above it.
            randEnds[i] = (RandWeights[i] / total) + prev;
        }

        nextSpawnTime = Random.Range(MinSpawnTime, MaxSpawnTime);
	}
	
	// Update is called once per frame
	void Update () {
        if (nextSpawnTime <= 0)
        {
            // The integer Range excludes its upper bound, so the + 1 makes a batch 1 to
            // MaxBatchSize traps.
            int batchSize = Random.Range(1, MaxBatchSize + 1);
            for (int bSpawn = 0; bSpawn < batchSize; bSpawn++)
            {
                int index = 0;
                float rand = Random.Range(0.0f, 1.0f);
                for (int i = 0; i < randEnds.Length; i++)
                {
                    if (rand <= randEnds[i])
                    {
                        index = i;
                        break;
                    }
                }

                // Prefabs 2 and 3 always spawn alone: if drawn first, bSpawn jumps past any batch
                // size so the loop ends after this trap; if drawn later, the batch stops without
                // spawning them.
                if (index == 2 || index == 3)
                {
                    if (bSpawn > 0)
                        break;
                    else
                        bSpawn += 1000;
                }

                GameObject g = (GameObject)Instantiate(TrapPrefabs[index]);
                g.transform.SetParent(transform);
                // With PathWidth 7 and a width of 2, x ranges from 0 to 5.
                g.transform.position = new Vector3(Random.Range(0, PathWidth - sizeX[index] + 1), 0,
                    SpawnPoint.position.z);
            }

            nextSpawnTime = Random.Range(MinSpawnTime, MaxSpawnTime);
        }
        else
        {
            nextSpawnTime -= Time.deltaTime;
        }

        // At most one trap is removed per frame, and child 0 is the oldest because traps are
        // appended.
        if (transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            if (DespawnPoint.position.z > child.position.z)
                Destroy(child.gameObject);
        }
	}
}
