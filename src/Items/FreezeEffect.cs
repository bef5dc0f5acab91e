/*
 * After use, slows time for Duration real seconds, then eases it back to normal and destroys
 * itself. DoEffect records the player's PlayerMovement and speed, and Update does nothing before
 * that.
 */
using UnityEngine;

namespace Items
{
    public class FreezeEffect : BaseEffect
    {
        public float Duration = 2;
        
        private PlayerMovement plMove;
        private float timer;
        private float prevSpeed;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (plMove == null)
                return;

            if (timer > 0)
            {
                // Unscaled time keeps the countdown from being slowed by the effect itself.
                timer -= Time.unscaledDeltaTime;
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1f / 5, 0.2f);
                // Speed heads toward five times its old value while time runs at a fifth, so the
                // player keeps pace; for example, 0.1 heads to 0.5.
                plMove.MovementSpeed = Mathf.Lerp(plMove.MovementSpeed, prevSpeed * 1f / (1f / 5), 0.2f);
            }
            else if (Time.timeScale != 1)
            {
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, 0.2f);
                plMove.MovementSpeed = Mathf.Lerp(plMove.MovementSpeed, prevSpeed, 0.2f);
                // Lerp only approaches 1, so time is snapped to exactly 1 once close.
                if (Time.timeScale > 0.99998f)
                {
                    Time.timeScale = 1;
                    Destroy(gameObject);
                }
            }
        }

        public override void DoEffect(GameObject player)
        {
            plMove = player.GetComponent<PlayerMovement>();
            timer = Duration;
            prevSpeed = plMove.MovementSpeed;
        }
    }
}
