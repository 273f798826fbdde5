/*
 * Wires the owning player's scripts together when it starts. The UI's per-frame checks go on its
 * UpdateUI event, and the damage events of PlayerVitals drive the health and hunger bars. The
 * settings buttons and FPS slider of the shared UIManager call into PlayerUI. A player whose
 * PhotonView is not its own gets none of this, so only the local HUD reacts.
 */
using Survival.Management;

namespace Survival.Player
{
    // the local player's parts: hud, vitals and settings
    public class PlayerBase : Photon.MonoBehaviour
    {
        void Start()
        {
            if (!photonView.isMine) return;

            PlayerUI playerUI = GetComponent<PlayerUI>();
            playerUI.UpdateUI += playerUI.CheckForInput;
            playerUI.UpdateUI += playerUI.CheckForUI;
            playerUI.UpdateUI += playerUI.UpdateChatBox;

            PlayerVitals playerVitals = GetComponent<PlayerVitals>();
            playerVitals.OnTakeHealthDamage += playerUI.UpdateHealthBar;
            playerVitals.OnTakeHungerDamage += playerUI.UpdateHungerBar;
            // starving and respawning change health every frame
            playerVitals.OnTakeHungerDamage += playerUI.UpdateHealthBar;

            UIManager Interface = Singleton<UIManager>.Instance;
            Interface.GetVideoSettingsButton().onClick.AddListener(playerUI.ToggleVideoSettings);
            Interface.GetAudioSettingsButton().onClick.AddListener(playerUI.ToggleAudioSettings);
            Interface.GetControlsButton().onClick.AddListener(playerUI.ToggleControlsSettings);
            Interface.GetMaximumFPSSlider().onValueChanged.AddListener(delegate { playerUI.OnMaxFPSSliderValueChanged(); });
        }
    }
}
