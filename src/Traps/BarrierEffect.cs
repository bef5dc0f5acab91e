using UnityEngine;

namespace Traps
{
    /// <summary>
    /// A barrier of random width that blocks the player unless the player is charging.
    /// </summary>
    public class BarrierEffect : BaseEffect
    {
        public int MinScale;
        public int MaxScale;
        public int PathWidth;
        private PlayerMovement plMove;

        void Start()
        {
            Vector3 v = transform.localScale;
            v.x = Random.Range(MinScale, MaxScale);
            // Width is cut so the barrier stays inside the path, e.g. at x 3 with PathWidth 5 it
            // is at most 2.
            v.x = Mathf.Min(v.x, PathWidth - (int)transform.position.x);
            transform.localScale = v;
        }

        void Update()
        {
            
        }

        /// <summary>
        /// Does nothing until the player's first contact has set plMove in DoEffect, or once the
        /// barrier is disabled.
        /// </summary>
        void OnCollisionStay(Collision collision)
        {
            if (plMove == null || isDisabled)
                return;
            if (!plMove.IsCharging)
                plMove.IsObstructed = true;
            else
            {
                plMove.IsObstructed = false;
                // A charging player breaks through and the block is lifted first so the player is
                // not left stuck.
                Destroy(gameObject);
            }
            
        }

        void OnCollisionExit(Collision collision)
        {
            if (plMove != null)
                plMove.IsObstructed = false;
        }

        public override void DoEffect(GameObject player)
        {
            plMove = player.GetComponent<PlayerMovement>();
        }

        /// <summary>
        /// A removed barrier hears no exit, so like the charging break it lifts the block first.
        /// </summary>
        public override void Disable()
        {
            if (plMove != null)
                plMove.IsObstructed = false;
            base.Disable();
        }
    }
}
