using Survival.Management;

namespace Survival.Player
{
    public class PlayerArmour : Singleton<PlayerArmour>
    {
        // percent of damage taken off by the items in the armour slots 20..23
        public float TotalProtection
        {
            get
            {
                Item[] items = GetComponent<PlayerInventory>().InventoryItems;
                float total = 0f;
                for (int i = 20; i < 24; i++)
                {
                    if (items[i])
                        total += items[i].Protection;
                }
                return total;
            }
        }
    }
}
