using UnityEngine;

namespace Items
{
    /// <summary>
    /// An instant pickup that hands a shield prefab to the player's inventory.
    /// </summary>
    public class ShieldEffect : BaseEffect
    {
        public GameObject ShieldPrefab;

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
            player.GetComponentInChildren<Inventory>().TakeShield(ShieldPrefab);
        }
    }
}
