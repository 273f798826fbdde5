/*
 * Holds the slot objects shown for the inventory and, after two indexes change, copies the player
 * inventory's items at those indexes into the matching slots.
 */
using Survival.Management;

namespace Survival.Player
{
    public class InventoryUI : Singleton<InventoryUI>
    {
        // one slot per inventory index; the armour slots are 20..23
        public InventorySlot[] InventorySlots;
        public InventorySlot[] ArmourSlots;

        public void UpdateInventoryUI(int _prev, int _next)
        {
            Item[] items = Singleton<PlayerInventory>.Instance.InventoryItems;
            InventorySlots[_prev].item = items[_prev];
            InventorySlots[_next].item = items[_next];
        }
    }
}
