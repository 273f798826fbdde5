/*
 * Drives the owning player's HUD and menus through the UIManager singleton: fading in the screen
 * overlay, toggling the pause, inventory and settings menus together with the cursor, filling the
 * health and hunger bars from PlayerVitals, showing chat for a timed window and placing item
 * description panels. Start and Update return early on copies this client does not own, and Update
 * only invokes the UpdateUI delegate, so the per-frame work is whatever other code subscribes to
 * it. Interface is assigned in Start, so methods that use it must not run earlier.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using Survival.Management;

namespace Survival.Player
{
    // used to control interface for the HUD, like health and hunger bars
    public class PlayerUI : Singleton<PlayerUI>
    {
        //-------------------------DELEGATES-------------------------//
        public delegate void UpdateUIDelegate();
        public UpdateUIDelegate UpdateUI;

        Color ScreenOverlayColor;
        UIManager Interface;
        GameObject ItemDescription;
        readonly Vector2 ItemDescriptionOffset = new Vector2(200f, 150f);
        /// <summary>
        /// Seconds the chat panel stays visible: RecieveMessage sets it to 5 and UpdateChatBox
        /// counts it down to 0.
        /// </summary>
        float MessageTimer = 0f;

        void Start()
        {
            if (!GetComponent<PlayerBase>().photonView.isMine) return;
            Interface = Singleton<UIManager>.Instance;

            // fade intro screen
            StartCoroutine(ScreenFadeIn());

            // disables chat box on start
            Interface.ChangeState(Interface.GetChatPanelParent(), false);
        }

        void Update()
        {
            if (!GetComponent<PlayerBase>().photonView.isMine) return;

            // get notifications from player vitals
            if (UpdateUI != null)
                UpdateUI();
        }

        public void CheckForUI()
        {
            // if on menus, display cursor and hide cursor
            if (Singleton<UIManager>.Instance.IsUI())
            {
                // The cursor follows IsUI, shown while any menu is open or the chat field has
                // focus and hidden otherwise.
                GetComponent<PlayerState>().SetCursor(true);
                return;
            }
            else
            {
                GetComponent<PlayerState>().SetCursor(false);
            }
        }
        public void CheckForInput()
        {
            // Input settings for PlayerUI

            // if pause menu isn't displayed and inventory isn't displayed, toggle pause menu
            if (Input.GetButtonDown("Cancel"))
            {
                // Cancel closes every menu when any one is open and opens the pause menu only when
                // none is, so one press backs out of a settings screen.
                if (Interface.GetPauseMenu().activeSelf || Interface.GetVideoSettingsMenu().activeInHierarchy
                    || Interface.GetAudioSettingsMenu().activeInHierarchy || Interface.GetControlsMenu().activeInHierarchy
                    || Interface.GetInventoryMenu().activeSelf)
                {
                    CloseAllUI();
                }
                else
                {
                    ToggleMenu(Interface.GetPauseMenu());
                }

            }

            if (Input.GetButtonDown("Inventory"))
                ToggleMenu(Interface.GetInventoryMenu());
        }

        public void CloseAllUI()
        {
            ToggleMenu(Interface.GetPauseMenu(), false);
            ToggleMenu(Interface.GetInventoryMenu(), false);
            ToggleMenu(Interface.GetVideoSettingsMenu(), false);
            ToggleMenu(Interface.GetAudioSettingsMenu(), false);
            ToggleMenu(Interface.GetControlsMenu(), false);
        }

        public void ToggleMenu(GameObject menu)
        {
            menu.SetActive(!menu.activeSelf);
            // The cursor follows this menu's new state, so closing one menu hides the cursor even
            // if another menu is still open.
            GetComponent<PlayerState>().SetCursor(menu.activeSelf);
        }
        public void ToggleMenu(GameObject menu, bool value)
        {
            menu.SetActive(value);
            GetComponent<PlayerState>().SetCursor(value);
        }
        public bool GetMenu(GameObject menu)
        {
            return menu.activeSelf;
        }
        IEnumerator ScreenFadeIn()
        {
            // Waits until the overlay reference is assigned, then sets alpha with Lerp over
            // IntroFadeRate seconds. Lerp clamps its factor to 1, so alpha reaches 0 after one
            // second and stays clear for the second until the overlay is destroyed at two seconds.
            yield return new WaitUntil(() => Singleton<UIManager>.Instance.GetScreenOverlay() != null);
            float i = 0f;
            while (i < IntroFadeRate)
            {
                Singleton<UIManager>.Instance.GetScreenOverlay().color = new Color(0, 0, 0, Mathf.Lerp(1f, 0f, i));
                i += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            Destroy(Interface.GetScreenOverlay().gameObject);
            yield break;
        }
        public void RecieveMessage()
        {
            MessageTimer = 5f;
        }

        public void ToggleVideoSettings()
        {
            ToggleMenu(Singleton<UIManager>.Instance.GetPauseMenu(), false);
            ToggleMenu(Singleton<UIManager>.Instance.GetVideoSettingsMenu());
        }

        public void ToggleAudioSettings()
        {
            ToggleMenu(Singleton<UIManager>.Instance.GetPauseMenu(), false);
            ToggleMenu(Singleton<UIManager>.Instance.GetAudioSettingsMenu());
        }
        public void ToggleControlsSettings()
        {
            ToggleMenu(Singleton<UIManager>.Instance.GetPauseMenu(), false);
            ToggleMenu(Singleton<UIManager>.Instance.GetControlsMenu());
        }
        
        // use to destroy game objects
        public void LeaveGame()
        {  
            Debug.Log("[Photon] Attempting to leave the server");

            // delete objects for our player...
            PhotonNetwork.DestroyPlayerObjects(PhotonNetwork.player);
            PhotonNetwork.LeaveRoom(true);
            PhotonNetwork.LeaveRoom(false);
        }
        public void OnMaxFPSSliderValueChanged()
        {
            PlayerConfiguration pConfiguration = GetComponent<PlayerConfiguration>();
            // The slider value goes into configuration entry 2, the one FPSDisplay shows as the
            // frame cap, and SetConfigProperties then applies it.
            pConfiguration.Configuration[2].value = Singleton<UIManager>.Instance.GetMaximumFPSSlider().value;
            pConfiguration.SetConfigProperties();
        }
        // for health bar in HUD
        public void UpdateHealthBar()
        {   
            PlayerVitals pVitals = GetComponent<PlayerVitals>();
            // Exactly zero empties the bar at once; negative health is raised to 0 only by the
            // clamp at the end, after the fill has been set.
            if (pVitals.currentHealth == 0f)
            {
                Interface.GetHealthBar().fillAmount = 0f;
                return;
            }
            // Health above the maximum is cut to 100 before filling, so 50 health gives a fill of
            // 50 / 100 = 0.5.
            if (pVitals.currentHealth >= pVitals.MaxHealth)
            {
                pVitals.currentHealth = pVitals.MaxHealth;
            }
            Interface.GetHealthBar().fillAmount = pVitals.currentHealth / pVitals.MaxHealth;
            pVitals.currentHealth = Mathf.Clamp(pVitals.currentHealth, 0, pVitals.MaxHealth); // clamp value
        }
        public void UpdateHungerBar()
        {
            PlayerVitals pVitals = GetComponent<PlayerVitals>();
            // Hunger is floored at 0, and while it stays there health drains 0.5 per second, the
            // rate hunger fell. Starvation writes currentHealth directly rather than through
            // TakeDamage, so armour does not reduce it and it does not call Die.
            if (pVitals.currentHunger <= 0f)
            {
                pVitals.currentHunger = 0f;
                if (pVitals.currentHunger == 0f)
                {
                    Interface.GetHungerBar().fillAmount = 0f;
                    pVitals.currentHealth -= 0.5f * Time.deltaTime;
                    return;
                }
            }
            if (pVitals.currentHunger >= pVitals.MaxHunger) 
            {
                pVitals.currentHunger = pVitals.MaxHunger;
            }
            Interface.GetHungerBar().fillAmount = pVitals.currentHunger / pVitals.MaxHunger;
        }

        // chatbox system
        public void UpdateChatBox()
        {  
            MessageTimer -= Time.deltaTime;

            if (MessageTimer > 0)
            {
                Interface.ChangeState(Interface.GetChatPanelParent(), true);
            }
            // Once the timer runs out it is held at 0 and the panel is hidden every frame until
            // the next RecieveMessage.
            if (MessageTimer <= 0)
            {
                MessageTimer = 0f;
                Interface.ChangeState(Interface.GetChatPanelParent(), false);
            }
        }

        // item description display
        public void DisplayItemDescription(Item item, Vector2 ScreenPoint)
        {
            // this code will instantiate a description panel and add offset to it
            ItemDescription = Instantiate(Singleton<UIManager>.Instance.GetItemDescriptionBox());
            // The panel is offset 200 right and 150 up from the given point, so a point of (100,
            // 40) places it at (300, 190). Only the latest panel is kept in ItemDescription, and
            // RemoveItemDescription destroys that one.
            ItemDescription.GetComponent<RectTransform>().anchoredPosition = ScreenPoint + ItemDescriptionOffset;
            ItemDescription.transform.SetParent(Singleton<UIManager>.Instance.transform);

            // Text is filled for direct children named ItemName and Description, then again for
            // those names under the first child, so the lines after the loop need both names under
            // the first child.
            for (int i = 0; i < ItemDescription.transform.childCount; i++)
            {
                if (ItemDescription.transform.GetChild(i).name == "ItemName")
                {
                    ItemDescription.transform.GetChild(i).GetComponent<TMP_Text>().text = item.name;
                }
                if (ItemDescription.transform.GetChild(i).name == "Description")
                {
                    ItemDescription.transform.GetChild(i).GetComponent<TMP_Text>().text = item.Description;
                }

            }
            ItemDescription.transform.GetChild(0).Find("ItemName").GetComponent<TMP_Text>().text = item.name;
            ItemDescription.transform.GetChild(0).Find("Description").GetComponent<TMP_Text>().text = item.Description;
        }
        // remove panel
        public void RemoveItemDescription()
        {
            // destroy panel
            Destroy(ItemDescription);
        }

        // constants
        static readonly float IntroFadeRate = 2f;
    }
}
