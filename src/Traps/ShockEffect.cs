/*
 * On contact, gives the player a boost of shockStrength, negative by default, for shockTime
 * seconds. Disable keeps the object but turns it off, swaps its particles and blocks later
 * contacts.
 */
using UnityEngine;

namespace Traps
{
    public class ShockEffect : BaseEffect
    {
        public GameObject ParticlesEnabled;
        public GameObject ParticlesDisabled;

        public float shockStrength = -0.1f;
        public float shockTime = 1;

        void Start()
        {

        }

        void Update()
        {

        }

        public override void DoEffect(GameObject player)
        {
            if (enabled)
                player.GetComponent<PlayerMovement>().BoostSpeed(shockStrength, shockTime);
        }

        public override void Disable()
        {
            isDisabled = true;
            enabled = false;
            ParticlesEnabled.SetActive(false);
            ParticlesDisabled.SetActive(true);
        }
    }
}
