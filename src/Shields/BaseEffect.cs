/*
 * Base for shields that destroys the shield once Timer, counted down in unscaled seconds, drops
 * below zero.
 */
using UnityEngine;

namespace Shields
{
    public abstract class BaseEffect : MonoBehaviour
    {
        public float Timer;

        void Start()
        {

        }

        protected virtual void Update()
        {
            Timer -= Time.unscaledDeltaTime;
            if (Timer < 0)
                Destroy(gameObject);
        }

        public abstract void DoEffect(GameObject gObj);
    }
}
