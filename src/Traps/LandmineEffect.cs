/*
 * Stepping on a live mine stops the player's movement script and moves every enemy's center to
 * eight units behind the player. Disable marks the mine inactive and shows its disabled particles,
 * leaving it in place.
 */
using UnityEngine;

namespace Traps
{
    public class LandmineEffect : BaseEffect
    {
        public GameObject ParticlesDisabled;

        void Start()
        {

        }

        void Update()
        {

        }

        public override void DoEffect(GameObject player)
        {
            player.GetComponent<PlayerMovement>().enabled = false;
            foreach (EnemyMovement em in FindObjectsOfType<EnemyMovement>())
            {
                Vector3 pos = em.transform.position;
                pos.z = player.transform.position.z - 8;
                em.Teleport(pos);
            }
        }

        public override void Disable()
        {
            isDisabled = true;
            enabled = false;
            ParticlesDisabled.SetActive(true);
        }
    }
}
