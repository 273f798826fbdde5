/*
 * Holds serialized references to the HUD, chat, settings and menu objects and hands each out
 * through a getter, so other scripts reach the interface through the UIManager singleton rather
 * than searching the scene. The manager survives scene loads and fetches its Canvas only in Start,
 * so GetCanvas returns null before Start has run. IsUI reports whether any menu is open or the
 * chat field has focus, and ChangeState shows or hides whatever object it is given.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


namespace Survival.Management
{
    // CLIENT-SIDE UIMANAGER.CS SCRIPT.
    // THIS SCRIPT IS USED TO STORE THE UI HUD GAMEOBJECTS, AND CAN BE REFERENCED FROM THIS SCRIPT.
    // MANY OTHER SCRIPTS WILL REFERENCE THIS ONE. IT IS USED FOR HUD ELEMENTS.

    public class UIManager : Singleton<UIManager>
    {
        Canvas CanvasUI;

        [SerializeField, Header("Inventory")]
        GameObject ItemDescriptionBox;

        [SerializeField, Header("Chat")]
        TMP_InputField ChatBox;
        [SerializeField]
        GameObject ChatPanel;
        [SerializeField]
        GameObject ChatPanelParent;
        [SerializeField]
        GameObject TextObject;


        [SerializeField, Header("Settings Menu")]
        Button VideoSettingsButton;
        [SerializeField]
        Button AudioSettingsButton;
        [SerializeField]
        Button ControlsButton;

        [SerializeField]
        GameObject ControlsMenu;
        [SerializeField]
        GameObject VideoSettingMenu;
        [SerializeField]
        GameObject AudioSettingMenu;
        [SerializeField]
        Slider MaximumFPSSlider;

        [SerializeField, Header("Vitals")]
        Image HealthBar;
        [SerializeField]
        Image HungerBar;

        [SerializeField, Header("Other")]
        GameObject PauseMenu;
        [SerializeField]
        Image ScreenOverlay;
        [SerializeField]
        GameObject InventoryMenu;

        void Awake()
        {
            // DontDestroyOnLoad only keeps root objects, so the manager has to sit at the top of
            // its hierarchy for the references below to persist across scenes.
            DontDestroyOnLoad(this);
        }

        void Start()
        {
            CanvasUI = GetComponent<Canvas>();
        }
        public GameObject GetItemDescriptionBox()
        {
            return ItemDescriptionBox;
        }
        public Canvas GetCanvas()
        {
            return CanvasUI;
        }
        //chatbox
        public TMP_InputField GetChatBox()
        {
            return ChatBox;
        }
        public void SetChatBox(bool _value)
        {
            // This only toggles whether the chat field accepts input; hiding the chat itself is
            // done with ChangeState on the chat panel parent.
            GetChatBox().interactable =  _value;
        }
        public GameObject GetChatPanel()
        {
            return ChatPanel;
        }
        public GameObject GetChatPanelParent()
        {
            return ChatPanelParent;
        }
        public GameObject GetTextObject()
        {
            return TextObject;
        }
        // buttons
        public Button GetVideoSettingsButton()
        {
            return VideoSettingsButton;
        }
        public Button GetAudioSettingsButton()
        {
            return AudioSettingsButton;
        }
        public Button GetControlsButton()
        {
            return ControlsButton;
        }
        public GameObject GetPauseMenu()
        {
            return PauseMenu;
        }
        public Image GetScreenOverlay()
        {
            return ScreenOverlay;
        }
        public GameObject GetInventoryMenu()
        {
            return InventoryMenu;
        }
        public GameObject GetControlsMenu()
        {
            return ControlsMenu;
        }
        public GameObject GetVideoSettingsMenu()
        {
            return VideoSettingMenu;
        }
        public GameObject GetAudioSettingsMenu()
        {
            return AudioSettingMenu;
        }  
        public Slider GetMaximumFPSSlider()
        {
            return MaximumFPSSlider;
        }
        public Image GetHealthBar()
        {
            return HealthBar;
        }
        public Image GetHungerBar()
        {
            return HungerBar;
        }
        public bool IsUI()
        {
            // Menus are tested with activeInHierarchy, so a menu whose own flag is on but whose
            // parent is hidden does not count as open. Any single true condition makes the result
            // true, and PlayerUI uses the result to decide whether the cursor is shown.
            return GetChatBox().isFocused || (GetPauseMenu().activeInHierarchy) || (GetInventoryMenu().activeInHierarchy) 
                || GetVideoSettingsMenu().activeInHierarchy || GetAudioSettingsMenu().activeInHierarchy || GetControlsMenu().activeInHierarchy;
        }
        public void ChangeState(GameObject UIObject, bool State)
        {
            // Calling this with a null UIObject throws, so callers must pass an assigned
            // reference.
            UIObject.SetActive(State);
        }
    }
}
