using UnityEngine;

namespace Items
{
    /// <summary>
    /// A test item that only logs when used.
    /// </summary>
    public class DummyEffect : BaseEffect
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
            Debug.Log("BAM! Item! " + Time.time);
        }
    }
}
