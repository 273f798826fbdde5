// each test gets a fresh scene from the example's host, and the tests of this one class run one at a time
using System;
using System.IO;
using UnityEngine;
using Survival.Management;
using Survival.Player;
using Xunit;

public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance of this class for each test, so the scene is rebuilt before
    /// every test method.
    /// </summary>
    public GameTests() => Host.Build();

    /// <summary>
    /// Passes each string to Host.Line in the order given.
    /// </summary>
    static void Run(params string[] lines) => Array.ForEach(lines, Host.Line);
    /// <summary>
    /// These properties look the components up again on each access, so they always read the scene
    /// built for the current test.
    /// </summary>
    static PlayerVitals Vitals => Host.Local.GetComponent<PlayerVitals>();
    static UIManager UI => Singleton<UIManager>.Instance;
    static Item[] Items => Host.Local.GetComponent<PlayerInventory>().InventoryItems;
    static InventorySlot[] Slots => Singleton<InventoryUI>.Instance.InventorySlots;

    [Fact]
    public void MovingGoesForwardFasterWhenSprintingAndNotInAMenu()
    {
        Run("Vertical=1");
        // One forward step moves the player 0.04 along z from the origin.
        Assert.Equal(0.04f, Host.Local.transform.position.z, 4);
        Run("Vertical=1 Sprint");
        // A sprinting step adds 0.06, one and a half times the normal step.
        Assert.Equal(0.1f, Host.Local.transform.position.z, 4);
        Run("Inventory", "Vertical=1");
        // With the inventory open the forward input is ignored, so z stays at 0.1.
        Assert.Equal(0.1f, Host.Local.transform.position.z, 4);
    }

    [Fact]
    public void LookingTurnsHoldsThePitchAndJumpsOnlyWhenGrounded()
    {
        Run("MouseX=90 MouseY=-100 Jump");
        Assert.Equal(1f, Host.Local.transform.forward.x, 4);
        // Expects the camera to look 65 degrees below horizontal, the pitch limit, even though the
        // mouse input asks for more.
        Assert.Equal(-MathF.Sin(65 * MathF.PI / 180), Host.Local.GetComponent<PlayerMovement>().MainCamera.transform.forward.y, 4);
        Assert.Equal(3f, Host.Local.GetComponent<Rigidbody>().velocity.y);
        Host.Local.transform.position = new Vector3(0, 5, 0);
        Run("", "Jump");
        // The player is lifted to y = 5, so the second jump finds no ground and the vertical
        // velocity stays at 3.
        Assert.Equal(3f, Host.Local.GetComponent<Rigidbody>().velocity.y);
    }

    [Fact]
    public void ShootingHitsTheRemotePlayer()
    {
        Run("LeftClick");
        // One shot takes the remote player from 100 to 90.
        Assert.Equal(90f, Host.Remote.GetComponent<PlayerVitals>().currentHealth);
    }

    [Fact]
    public void OnlyArmourInSlots20To23TakesOffDamage()
    {
        Run("", "add Vest armour 50", "hit 10", "move 0 20", "hit 40");
        // The first hit lands before the vest is in slot 20, so it costs the full 10 (100 to 90);
        // the second removes only 20 of its 40, leaving 70.
        Assert.Equal(70f, Vitals.currentHealth);
    }

    [Fact]
    public void HungerFallsAndStarvingTakesHealth()
    {
        Run("wait 1");
        // Hunger falls 0.5 per second.
        Assert.Equal(99.5f, Vitals.currentHunger, 3);
        Vitals.currentHunger = 0;
        Run("wait 1");
        // With hunger at zero, health drains at the same 0.5 per second.
        Assert.Equal(99.5f, Vitals.currentHealth, 3);
        Assert.Equal(0f, UI.GetHungerBar().fillAmount);
        // Each bar's fill is the value divided by 100, so 99.5 health gives 0.995.
        Assert.Equal(0.995f, UI.GetHealthBar().fillAmount, 3);
    }

    [Fact]
    public void DeathIgnoresDamageAndRespawnsAfterThreeSeconds()
    {
        Host.Local.GetComponent<PlayerShoot>().enabled = false;
        // While dead, the 50-point hit leaves health reading 100.
        Run("K", "hit 50");
        Assert.True(Vitals.IsDead);
        Assert.Equal(100f, Vitals.currentHealth);
        Assert.False(Host.Local.GetComponent<PlayerMovement>().enabled);
        Run("wait 2.9");
        Assert.True(Vitals.IsDead);
        Run("wait 0.1");
        Assert.False(Vitals.IsDead);
        // Respawn places the player 5 units from the origin along z, on either side.
        Assert.Equal(5f, Math.Abs(Host.Local.transform.position.z));
        // Respawn turns movement back on but leaves PlayerShoot off, as it was set before the
        // kill.
        Assert.True(Host.Local.GetComponent<PlayerMovement>().enabled && !Host.Local.GetComponent<PlayerShoot>().enabled);
        Run("hit 100");
        Assert.True(Vitals.IsDead);
    }

    [Fact]
    public void InventoryAddsUntilFullAndRemoves()
    {
        for (int i = 0; i < 33; i++)
            Assert.True(Host.Local.GetComponent<PlayerInventory>().AddItem(new Item()));
        // 33 items fill the inventory, so the 34th is rejected.
        Assert.False(Host.Local.GetComponent<PlayerInventory>().AddItem(new Item()));
        Run("remove 4");
        Assert.Null(Items[4]);
        Assert.Null(Slots[4].item);
    }

    [Fact]
    public void MovingKeepsOtherItemsOutOfArmourSlots()
    {
        // Moving the stick into armour slot 20 is refused, the vest goes into 21, the stick then
        // moves to 5, and moving empty slot 7 changes nothing.
        Run("add Stick", "add Vest armour 10", "move 0 20", "move 1 21", "move 0 5", "move 7 8");
        Assert.Equal(new[] { null, null, "Stick", "Vest" }, new[] { Slots[0].item?.name, Slots[1].item?.name, Slots[5].item.name, Slots[21].item.name });
        Assert.Null(Items[20]);
    }

    [Fact]
    public void DroppingEmptiesTheSlotAndShowsTheModel()
    {
        Run("add Stick");
        Item stick = Items[0];
        Run("drop 0");
        Assert.Null(Slots[0].item);
        Assert.True(stick.Model.activeSelf);
        // The dropped model appears one unit ahead and 0.9 up.
        Assert.Equal(new Vector3(0, 0.9f, 1), stick.Model.transform.position);
        // The model is thrown upward at 5.
        Assert.Equal(5f, stick.Model.GetComponent<Rigidbody>().velocity.y);
    }

    [Fact]
    public void HoverShowsTheItemDescriptionUntilUnhover()
    {
        Run("add Apple Tasty", "hover 0");
        Assert.Contains("description [Apple: Tasty]", Host.State());
        Run("unhover");
        Assert.Contains("description []", Host.State());
    }

    [Fact]
    public void BarsFollowDamageAndTheOverlayFadesOut()
    {
        Run("", "hit 30");
        Assert.Equal(0.7f, UI.GetHealthBar().fillAmount, 3);
        Run("wait 0.5");
        // Half a second after the hit, the overlay's alpha is about halfway faded.
        Assert.InRange(UI.GetScreenOverlay().color.a, 0.4f, 0.6f);
        Run("wait 1.6");
        // Compared with == because Unity reports a destroyed object as equal to null.
        Assert.True(UI.GetScreenOverlay() == null);
    }

    [Fact]
    public void ChatPanelShowsForFiveSeconds()
    {
        Run("", "chat", "wait 4.9");
        Assert.True(UI.GetChatPanelParent().activeSelf);
        // The panel is still shown at 4.9 seconds and hidden by 5.1.
        Run("wait 0.2");
        Assert.False(UI.GetChatPanelParent().activeSelf);
    }

    [Fact]
    public void MenusAndButtonsShowTheCursorAndLockThePlayer()
    {
        Run("Cancel");
        Assert.True(UI.GetPauseMenu().activeSelf && Cursor.visible && Host.Local.GetComponent<PlayerState>().IsLocked);
        Run("click Video", "click Audio", "click Controls");
        // Each settings button closes the pause menu and opens its own panel.
        Assert.True(!UI.GetPauseMenu().activeSelf && UI.GetVideoSettingsMenu().activeSelf && UI.GetAudioSettingsMenu().activeSelf && UI.GetControlsMenu().activeSelf);
        Run("", "Cancel");
        Assert.False(UI.IsUI() || Cursor.visible || Host.Local.GetComponent<PlayerState>().IsLocked);
        Run("Inventory");
        Assert.True(UI.GetInventoryMenu().activeSelf && Cursor.visible);
    }

    [Fact]
    public void MaximumFpsSliderSetsTheFrameRateAndTheDisplay()
    {
        Run("", "fps 30");
        Assert.Equal(30, Application.targetFrameRate);
        StringWriter output = new StringWriter();
        // Console output is redirected so the text drawn by "gui" can be read.
        Console.SetOut(output);
        Run("gui");
        Assert.Contains("FPS Locked: 30", output.ToString());
    }

    [Fact]
    public void LeavingDestroysTheLocalPlayersObjects()
    {
        Run("", "leave");
        // Only the local player's objects are destroyed; the remote player remains.
        Assert.True(Host.Local == null && Host.Remote != null);
    }

    [Fact]
    public void RemotePositionFollowsItsStreamAndTheLocalOneIsSent()
    {
        Run("remote 3 0 4", "");
        // After one frame the remote player has moved only part of the way toward x = 3.
        Assert.InRange(Host.Remote.transform.position.x, 0.1f, 1f);
        Run("wait 2", "Vertical=1");
        Assert.Equal(3f, Host.Remote.transform.position.x, 3);
        // The first entry of the stream sent for the local player equals its current position.
        Assert.Equal(Host.Local.transform.position, Host.LastStream[0]);
    }
}
