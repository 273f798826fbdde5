using UnityEngine;

namespace Survival.Player
{
    public class InventorySlot : MonoBehaviour
    {
        public Item item;
        Vector3 StartPosition;

        void Awake()
        {
            StartPosition = transform.localPosition;
        }

        // puts the dragged icon back in its slot
        public void ResetTransform()
        {
            transform.localPosition = StartPosition;
        }
    }
}
