/*
 * Slides a gate panel along its local x between closed and 3.5 units open and back, and blocks the
 * player while the two touch. xOpening is how far the panel has opened; Update steps it, scaled
 * against 0.016 s, and reverses direction at each end.
 */
using UnityEngine;

namespace Traps
{
    public class ClosingGateEffect : MonoBehaviour
    {
        private bool isOpening;
        private float xOpening;
        public float speed = 0.1f;

        void Start()
        {
            isOpening = true;

            Vector3 angles = transform.localRotation.eulerAngles;
            // A panel with y rotation under 2 degrees starts at a random opening; otherwise the
            // opening is taken from the negated local x of the first sibling.
            if (angles.y < 2)
            {
                xOpening = Random.Range(0f, 3.5f);
                transform.Translate(-xOpening, 0, 0);
            }
            else
            {
                xOpening = -transform.parent.GetChild(0).localPosition.x;
                transform.Translate(-xOpening, 0, 0);
            }
        }

        void Update()
        {
            // At 60 fps a step equals speed, 0.1 by default, so a full 3.5 opening takes about 35
            // frames.
            float scaleSpeed = speed * Time.deltaTime / 0.016f;
            if (isOpening)
            {
                if (xOpening < 3.5f)
                {
                    transform.Translate(-scaleSpeed, 0, 0);
                    xOpening += scaleSpeed;
                }
                else
                    isOpening = false;
            }
            else
            {
                if (xOpening > 0)
                {
                    transform.Translate(scaleSpeed, 0, 0);
                    xOpening -= scaleSpeed;
                }
                else
                    isOpening = true;
            }
        }

        void OnCollisionEnter(Collision collision)
        {
            PlayerMovement player = collision.transform.parent.GetComponent<PlayerMovement>();
            player.IsObstructed = true;
        }

        void OnCollisionExit(Collision collision)
        {
            PlayerMovement player = collision.transform.parent.GetComponent<PlayerMovement>();
            player.IsObstructed = false;
        }
    }
}
