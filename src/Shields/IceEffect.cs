using UnityEngine;

namespace Shields
{
    public class IceEffect : BaseEffect
    {
        // Use this for initialization
        void Start()
        {

        }

        /// <summary>
        /// Removing the shield always re-enables death, even if it was never triggered; when the
        /// scene goes, death may be gone first.
        /// </summary>
        public void OnDestroy()
        {
            PlayerDeath death = FindObjectOfType<PlayerDeath>();
            if (death != null)
                death.enabled = true;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// An enemy hit slows every enemy and turns death off until the shield is gone.
        /// </summary>
        public override void DoEffect(GameObject gObj)
        {
            if (gObj.tag != "Enemy")
                return;

            EnemyMovement[] enemies = FindObjectsOfType<EnemyMovement>();
            foreach (EnemyMovement em in enemies)
                em.BoostSpeed(-0.12f, 2f);

            FindObjectOfType<PlayerDeath>().enabled = false;
        }
    }
}
