/*
 * Holds the player's items in a fixed 33-slot array and reports every change through
 * OnItemChanged, which Awake wires to the InventoryUI singleton's UpdateInventoryUI. Adding fills
 * the lowest empty index, removing and dropping clear a slot, and moving shifts an item between
 * indices, with indices 20 to 23 accepting only armour. Each change passes a previous and a new
 * slot index so the UI can redraw both, with 0 standing as the previous index when only one slot
 * changed.
 */
using UnityEngine;
using Survival.Management;

namespace Survival.Player
{
    public class PlayerInventory : Singleton<PlayerInventory>
    {
        //-------------------------DELEGATES-------------------------//
        public delegate void OnItemChangedDelegate(int _prev, int _next);
        public OnItemChangedDelegate OnItemChanged;

        void Awake()
        {
            // Initialise inventory array size
            InventoryItems = new Item[33];

            if (OnItemChanged == null)
            {
                // The InventoryUI singleton must be reachable during Awake; the handler is
                // subscribed only when nothing has subscribed yet.
                OnItemChanged += Singleton<InventoryUI>.Instance.UpdateInventoryUI;
            }
        }

        // gets nearest empty slot
        public int GetNearestSlot()
        {
            for (int i = 0; i < InventoryItems.Length; i++)
            {
                if (InventoryItems[i] == null)
                {
                    return i;   
                }
            }
            // means inventory is full
            return -1;
        }

        // INVENTORY
        public bool AddItem(Item item)
        {
            int NearestSlot = GetNearestSlot();

            // no free slot left
            if (NearestSlot == -1)
                return false;

            if (!item.IsDefaultItem)
            {
                // Default items take no slot, yet the change event still fires for the free slot
                // and true is returned.
                InventoryItems[NearestSlot] = item;
            }

            OnItemChanged(0, NearestSlot);
            return true;
        }
        public void RemoveItem(Item item, int SlotID)
        {
            InventoryItems[SlotID] = null;
            OnItemChanged(0, SlotID);
        }
        public void MoveItem(Item item, int _prev, int _next)
        {

            if (!item) return;
            // this section will be for armour slots
            if (_next > 19 && _next < 24)
            {
                for (int i = 0; i < Singleton<InventoryUI>.Instance.ArmourSlots.Length; i++)
                {
                    if (Singleton<InventoryUI>.Instance.ArmourSlots[i].item == item)
                    {
                        break;
                    }
                }

                // Only armour may enter slots 20 to 23; anything else is sent back by calling
                // ResetTransform on the source slot in InventoryUI, and the array is left
                // unchanged.
                if (item.IsArmour)
                {
                    InventoryItems[_prev] = null;
                    InventoryItems[_next] = item;
                    OnItemChanged(_prev, _next);
                }
                else
                {
                    Singleton<InventoryUI>.Instance.InventorySlots[_prev].ResetTransform();
                }   
            }
            else // regular inventory
            {
                // The source slot is cleared before the target is written, so moving an item onto
                // its own index keeps it in place.
                InventoryItems[_prev] = null;
                InventoryItems[_next] = item;

                if (OnItemChanged == null)
                {
                    Debug.LogError("[Error] Player Inventory not updating...", this);
                    return;
                }
               
                OnItemChanged(_prev, _next);
            }          
        }

        public void DropItem(Item item, int _ID)
        {
            if (item)
            {
                if (item.Model != null)
                {
                    InventoryItems[_ID] = null;
                    OnItemChanged(0, _ID);

                    item.Model.SetActive(true);

                    // The dropped item reuses its own Model object: it is shown, placed at
                    // DropPoint and given an upward impulse of 5, so Model must carry a Rigidbody.
                    item.Model.transform.position = DropPoint.transform.position;
                    item.Model.GetComponent<Rigidbody>().AddForce(Vector3.up * 5, ForceMode.Impulse);
                }
            }
        }

        [SerializeField]
        GameObject DropPoint;

        // array of items 
        public Item[] InventoryItems;
    }   
}
