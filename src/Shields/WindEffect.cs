/*
 * Spins the shield 4 degrees a frame and, when the player touches an object tagged Trap that has a
 * Traps.BaseEffect, disables that trap.
 */
using UnityEngine;

namespace Shields
{
    public class WindEffect : BaseEffect
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        protected override void Update()
        {
            transform.Rotate(0, 4, 0);
            base.Update();
        }

        public override void DoEffect(GameObject gObj)
        {
            if (gObj.tag != "Trap")
                return;

            Traps.BaseEffect bEffect = gObj.GetComponent<Traps.BaseEffect>();
            if (bEffect == null)
                return;

            bEffect.Disable();
        }
    }
}
