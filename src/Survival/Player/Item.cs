using UnityEngine;

namespace Survival.Player
{
    public class Item : ScriptableObject
    {
        public bool IsDefaultItem;
        public bool IsArmour;
        // percent, counted in the armour slots
        public float Protection;
        public GameObject Model;
        public string Description;
    }
}
