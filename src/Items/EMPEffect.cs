/*
 * Disables every shock trap and landmine in the scene when used; their Disable switches them off
 * and shows disabled particles rather than removing them.
 */
using UnityEngine;
using Traps;

namespace Items
{
    public class EMPEffect : BaseEffect
    {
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
            foreach (ShockEffect shock in FindObjectsOfType<ShockEffect>())
                shock.Disable();

            foreach (LandmineEffect mine in FindObjectsOfType<LandmineEffect>())
                mine.Disable();
        }
    }
}
