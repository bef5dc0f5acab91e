/*
 * Once an enemy touches the player, stops the player and all enemies, pulls the enemies toward the
 * player over one real second, winds time down and reloads the level after four. Enemies that
 * touch the player are marked to stay put, and the lose message appears once all are marked. While
 * disabled, contacts are ignored.
 */
using UnityEngine;
using System.Linq;

public class PlayerDeath : MonoBehaviour {
    public GameObject LoseMessage;

    private bool isCaught = false;
    private EnemyMovement[] enemies;
    private Vector3[] startPos;
    private bool[] shouldStop;
    private float timer;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (!isCaught)
            return;

        // timer starts at 4, so lerpVal goes from 0 to 1 during the first second; at timer 3.5 it
        // is 0.5.
        float lerpVal = Mathf.Clamp01((4f - timer) / 1f);
        
        for (int i = 0; i < enemies.Length; i++)
        {
            if (shouldStop[i])
                continue;

            enemies[i].transform.position = Vector3.Lerp(startPos[i], transform.position, lerpVal);
        }

        if (shouldStop.All(b => b))
            LoseMessage.SetActive(true);

        timer -= Time.unscaledDeltaTime;
        // timeScale follows timer / 4, for example 0.5 at timer 2, and returns to 1 only at the
        // reload.
        if (timer < 4f && timer > 0f)
            Time.timeScale = timer / 4f;
        if (timer < 0f)
        {
            Time.timeScale = 1f;
            Application.LoadLevel(Application.loadedLevel);
        }
	}

    void OnCollisionEnter(Collision collision)
    {
        if (!enabled)
            return;

        if (collision.gameObject.tag == "Enemy")
        {
            if (!isCaught)
            {
                isCaught = true;
                FindObjectOfType<PlayerMovement>().enabled = false;
                enemies = FindObjectsOfType<EnemyMovement>();
                startPos = enemies.Select(e => e.transform.position).ToArray();
                shouldStop = new bool[enemies.Length];
                foreach (EnemyMovement e in enemies)
                    e.enabled = false;
                timer = 4;
            }

            for (int i = 0; i < enemies.Length; i++)
            {
                if (enemies[i].gameObject == collision.gameObject)
                    shouldStop[i] = true;
            }
        }
    }
}
