/*
 * Base for traps. A collision calls DoEffect with the collider's parent as the player unless the
 * trap is disabled; by default, Disable marks the trap and destroys it.
 */
using UnityEngine;

namespace Traps
{
    public abstract class BaseEffect : MonoBehaviour
    {
        protected bool isDisabled;

        void Start()
        {

        }

        void Update()
        {

        }

        void OnCollisionEnter(Collision collision)
        {
            if (isDisabled)
                return;

            GameObject player = collision.transform.parent.gameObject;
            DoEffect(player);
        }

        public abstract void DoEffect(GameObject player);

        public virtual void Disable()
        {
            isDisabled = true;
            Destroy(gameObject);
        }
    }
}
