/*
 * Plants a tree from treePrefab, moving it along its own axes by 3.5 on x and by the player's z
 * plus 2 on z, and slows every enemy with a boost of -0.12 for 2 seconds.
 */
using UnityEngine;

namespace Items
{
    public class GrowTreeEffect : BaseEffect
    {
        public GrowingTree treePrefab;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void DoEffect(GameObject player)
        {
            GrowingTree tree = (GrowingTree)Instantiate(treePrefab);
            tree.transform.Translate(3.5f, 0, player.transform.position.z + 2);

            EnemyMovement[] enemies = FindObjectsOfType<EnemyMovement>();
            foreach (EnemyMovement em in enemies)
                em.BoostSpeed(-0.12f, 2f);
        }
    }
}
