using UnityEngine;

namespace Survival.Player
{
    public class PlayerState : MonoBehaviour
    {
        // movement and looking stop while the cursor is shown
        public bool IsLocked { get; private set; }

        public void SetCursor(bool _value)
        {
            Cursor.visible = _value;
            Cursor.lockState = _value ? CursorLockMode.None : CursorLockMode.Locked;
            IsLocked = _value;
        }
    }
}
