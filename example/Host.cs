// the start: does Unity's part. It builds what the scene and the player prefab hold, then runs one frame
// (0.02 s) a line of standard input and prints the game's state after each line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Survival.Management;
using Survival.Player;

public static class Host
{
    /// <summary>
    /// Local is owned by PhotonNetwork.player, so its PhotonView reports isMine; Remote has its own
    /// PhotonPlayer and gets its position and rotation through Receive.
    /// </summary>
    public static GameObject Local, Remote;
    /// <summary>
    /// What the local player's views wrote during the last Frame, in write order; it is empty until
    /// the first frame, and State prints it space-separated.
    /// </summary>
    public static List<object> LastStream = new List<object>();

    /// <summary>
    /// Builds the scene once, then for each line of standard input applies the command and prints
    /// one state line, until ReadLine returns null at end of input.
    /// </summary>
    public static void Main()
    {
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Line(line);
            Console.WriteLine(State());
        }
    }

    // serialized fields, set as unity's loader does: name, value, name, value...
    static void Set(object target, params object[] fields)
    {
        // Takes names and values in pairs, so fields needs an even length; a name with no instance
        // field of that name makes GetField return null and SetValue throw.
        for (int i = 0; i < fields.Length; i += 2)
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
    }

    /// <summary>
    /// SetParent runs before localPosition is set, so y and z are offsets from the parent; an
    /// inactive child also hides everything under it.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true, float y = 0f, float z = 0f)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = new Vector3(0, y, z);
        child.SetActive(active);
        return child;
    }

    /// <summary>
    /// Loop.Clear comes first, so a second Build starts from an empty scene; the canvas and
    /// managers exist before any Frame because PlayerBase.Start finds UIManager through Singleton.
    /// </summary>
    public static void Build()
    {
        Loop.Clear();
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        UIManager ui = canvas.AddComponent<UIManager>();
        GameObject box = new GameObject("ItemDescriptionBox", typeof(RectTransform));
        GameObject panel = Child(box, "Panel");
        Child(panel, "ItemName").AddComponent<TMP_Text>();
        Child(panel, "Description").AddComponent<TMP_Text>();
        GameObject pause = Child(canvas, "Pause", false), video = Child(canvas, "Video", false), inventory = Child(canvas, "Inventory", false);
        GameObject chat = Child(canvas, "ChatParent");
        // Each name must match a field of UIManager, public or not, or Set throws.
        Set(ui, "ItemDescriptionBox", box, "ChatBox", Child(chat, "ChatBox").AddComponent<TMP_InputField>(),
            "ChatPanel", Child(chat, "ChatPanel"), "ChatPanelParent", chat, "TextObject", Child(chat, "Text"),
            "VideoSettingsButton", Child(pause, "VideoButton").AddComponent<Button>(), "AudioSettingsButton", Child(pause, "AudioButton").AddComponent<Button>(),
            "ControlsButton", Child(pause, "ControlsButton").AddComponent<Button>(), "ControlsMenu", Child(canvas, "Controls", false),
            "VideoSettingMenu", video, "AudioSettingMenu", Child(canvas, "Audio", false), "MaximumFPSSlider", Child(video, "MaxFPS").AddComponent<Slider>(),
            "HealthBar", Child(canvas, "Health").AddComponent<Image>(), "HungerBar", Child(canvas, "Hunger").AddComponent<Image>(),
            "PauseMenu", pause, "ScreenOverlay", Child(canvas, "Overlay").AddComponent<Image>(), "InventoryMenu", inventory);
        // Set before any listener exists, because PlayerBase adds the slider listener in Start
        // during the first frame; nothing fires now, and a later "fps 60" fires nothing either,
        // since the value is unchanged.
        ui.GetMaximumFPSSlider().value = 60;

        InventoryUI slots = canvas.AddComponent<InventoryUI>();
        // Thirty-three slots, indexes 0 to 32, all under the inactive Inventory menu; a slot's
        // place in the array is its inventory index.
        slots.InventorySlots = Enumerable.Range(0, 33).Select(i => Child(inventory, "Slot" + i).AddComponent<InventorySlot>()).ToArray();
        // The range 20..24 excludes 24, giving a new four-element array with the same slot objects
        // as indexes 20 to 23, the slots PlayerArmour sums.
        slots.ArmourSlots = slots.InventorySlots[20..24];

        GameObject manager = new GameObject("GameManager");
        // Two spawn points, 0.4 up at z -5 and z 5, under a manager at the origin.
        Set(manager.AddComponent<GameManager>(), "SpawnPoints", new[] { Child(manager, "Spawn", true, 0.4f, -5f).transform, Child(manager, "Spawn", true, 0.4f, 5f).transform });
        GameObject ground = new GameObject("Ground");
        // A box 1 unit thick centred at y -0.5 puts the ground's top at y 0.
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<Collider>().size = new Vector3(100, 1, 100);

        Local = Player(PhotonNetwork.player, new Vector3(0, 0.4f, 0));
        Remote = Player(new PhotonPlayer(), new Vector3(0, 0.4f, 3));
        // Gives Remote a first stream holding its own position and the identity rotation, read by
        // any component on it with an OnPhotonSerializeView method.
        PhotonNetwork.Receive(Remote.GetComponent<PhotonView>(), Remote.transform.position, Quaternion.identity);
    }

    // the player prefab
    public static GameObject Player(PhotonPlayer owner, Vector3 position)
    {
        // Layer 8 is the one bit set in the shot mask below: 1 << 8 is 256.
        GameObject player = new GameObject("Player") { tag = "Player", layer = 8 };
        player.transform.position = position;
        player.AddComponent<PhotonView>().owner = owner;
        player.AddComponent<PlayerBase>();
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        GameObject camera = Child(player, "Camera", false, 0.3f);
        camera.tag = "MainCamera";
        movement.MainCamera = camera.AddComponent<Camera>();
        PlayerShoot shoot = player.AddComponent<PlayerShoot>();
        shoot.playerWeapon = new PlayerWeapon();
        Set(shoot, "mask", new LayerMask { value = 1 << 8 });
        player.AddComponent<PlayerVitals>().ActiveComponents = new Behaviour[] { movement, shoot };
        player.AddComponent<PlayerUI>();
        player.AddComponent<PlayerState>();
        // SetConfigProperties reads these by index, so this order must hold.
        player.AddComponent<PlayerConfiguration>().Configuration = new[]
        {
            new ConfigProperty { name = "Mouse Sensitivity", value = 1 }, new ConfigProperty { name = "Volume", value = 1 }, new ConfigProperty { name = "Maximum FPS", value = 60 }
        };
        Set(player.AddComponent<PlayerInventory>(), "DropPoint", Child(player, "DropPoint", true, 0.5f, 1f));
        player.AddComponent<PlayerArmour>();
        player.AddComponent<FPSDisplay>();
        player.AddComponent<Rigidbody>();
        // The box is centred on the player, so at y 0.4 its bottom is at y 0, level with the
        // ground's top.
        player.AddComponent<Collider>().size = new Vector3(0.6f, 0.8f, 0.6f);
        return player;
    }

    /// <summary>
    /// The stream is collected after the frame, so it holds what the local views wrote from this
    /// frame's state.
    /// </summary>
    static void Frame()
    {
        Loop.Frame();
        LastStream = PhotonNetwork.Send();
    }

    public static void Line(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The second word as an integer, or 0 if it is missing or not an integer: "remove 3" gives
        // 3, "hit x" gives 0.
        int n = words.Length > 1 && int.TryParse(words[1], out int number) ? number : 0;
        UIManager ui = Singleton<UIManager>.Instance;
        PlayerUI playerUI = Local.GetComponent<PlayerUI>();
        PlayerInventory inventory = Local.GetComponent<PlayerInventory>();
        // An empty line gives null here and falls to the default case, which releases all input
        // and runs one frame.
        switch (words.FirstOrDefault())
        {
            case "wait":
                Input.Held.Clear();
                Input.Axes.Clear();
                // Input is released first, so nothing is held while waiting; the frame count is
                // seconds over deltaTime, rounded: "wait 1" runs 50 frames, "wait 0.1" runs 5.
                for (int i = (int)Math.Round(float.Parse(words[1]) / Time.deltaTime); i > 0; i--) Frame();
                break;
            case "click":
                (words[1] == "Video" ? ui.GetVideoSettingsButton() : words[1] == "Audio" ? ui.GetAudioSettingsButton() : ui.GetControlsButton()).onClick.Invoke();
                break;
            case "fps":
                ui.GetMaximumFPSSlider().value = n;
                break;
            case "chat":
                playerUI.RecieveMessage();
                break;
            case "add":
                // The index of the keyword, or -1 if it is absent: "add sword sharp armour 15"
                // gives description sharp and protection 15, while "add helmet armour 10" has the
                // keyword third, so the description stays empty.
                int armour = Array.IndexOf(words, "armour");
                GameObject model = new GameObject(words[1]);
                model.AddComponent<Rigidbody>();
                model.SetActive(false);
                Item item = new Item { name = words[1], Model = model, Description = words.Length > 2 && armour != 2 ? words[2] : "", IsArmour = armour > 0 };
                if (armour > 0) item.Protection = float.Parse(words[armour + 1]);
                Console.WriteLine(inventory.AddItem(item));
                break;
            case "remove":
                inventory.RemoveItem(inventory.InventoryItems[n], n);
                break;
            case "move":
                inventory.MoveItem(inventory.InventoryItems[n], n, int.Parse(words[2]));
                break;
            case "drop":
                // Read before DropItem, so the item can still be reported after the call; an empty
                // slot gives null, and nothing is printed.
                Item dropped = inventory.InventoryItems[n];
                inventory.DropItem(dropped, n);
                if (dropped) Console.WriteLine($"{dropped.name} shown {dropped.Model.activeSelf} at {dropped.Model.transform.position} vy {dropped.Model.GetComponent<Rigidbody>().velocity.y}");
                break;
            case "hover":
                // The item the UI slot holds, as UpdateInventoryUI last set it, not InventoryItems
                // directly.
                Item shown = Singleton<InventoryUI>.Instance.InventorySlots[n].item;
                if (shown) playerUI.DisplayItemDescription(shown, new Vector2(0, 0));
                break;
            case "unhover":
                playerUI.RemoveItemDescription();
                break;
            case "gui":
                Loop.GUI();
                break;
            case "remote":
                PhotonNetwork.Receive(Remote.GetComponent<PhotonView>(), new Vector3(float.Parse(words[1]), float.Parse(words[2]), float.Parse(words[3])), Quaternion.identity);
                break;
            case "hit":
                // Damage n goes as a float to each [PunRPC] ApplyDamage method on the local
                // player's components.
                Local.GetComponent<PhotonView>().RPC("ApplyDamage", PhotonNetwork.player, (float)n);
                break;
            case "leave":
                playerUI.LeaveGame();
                break;
            default:
                // Words without = become held buttons and Name=value words become axes, with a
                // space added after each Mouse: "Jump MouseX=2" holds Jump and sets axis "Mouse X"
                // to 2.
                Input.Held = new HashSet<string>(words.Where(w => !w.Contains('=')));
                Input.Axes = words.Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0].Replace("Mouse", "Mouse "), w => float.Parse(w.Split('=')[1]));
                Frame();
                break;
        }
    }

    public static string State()
    {
        string remote = $"remote {Remote.transform.position} health {Remote.GetComponent<PlayerVitals>().currentHealth:0.##}";
        // A destroyed GameObject compares equal to null, so once Local is destroyed only the
        // remote part is returned.
        if (!Local) return "local player left; " + remote;
        PlayerVitals vitals = Local.GetComponent<PlayerVitals>();
        UIManager ui = Singleton<UIManager>.Instance;
        // Yaw is atan2 of forward's x over z in degrees, so facing +x gives 90; pitch is asin of
        // minus the camera's look y, so a look.y of -0.5 gives 30, looking down.
        Vector3 forward = Local.transform.forward, look = Local.GetComponent<PlayerMovement>().MainCamera.transform.forward;
        GameObject[] menus = { ui.GetPauseMenu(), ui.GetInventoryMenu(), ui.GetVideoSettingsMenu(), ui.GetAudioSettingsMenu(), ui.GetControlsMenu() };
        Item[] items = Local.GetComponent<PlayerInventory>().InventoryItems;
        GameObject box = (GameObject)typeof(PlayerUI).GetField("ItemDescription", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Local.GetComponent<PlayerUI>());
        string description = box ? string.Join(": ", new[] { "ItemName", "Description" }.Select(t => box.transform.GetChild(0).Find(t).GetComponent<TMP_Text>().text)) : "";
        // Overlay prints gone once the overlay image tests false, and slots lists only filled
        // indexes as index:name, such as 0:apple,21:helmet.
        return $"pos {Local.transform.position} yaw {Math.Atan2(forward.x, forward.z) * 180 / Math.PI:0.#} pitch {Math.Asin(-look.y) * 180 / Math.PI:0.#} health {vitals.currentHealth:0.##} hunger {vitals.currentHunger:0.##} dead {vitals.IsDead}"
            + $" bars {ui.GetHealthBar().fillAmount:0.###}/{ui.GetHungerBar().fillAmount:0.###} overlay {(ui.GetScreenOverlay() ? ui.GetScreenOverlay().color.a.ToString("0.##") : "gone")}"
            + $" menus [{string.Join(",", menus.Where(m => m.activeSelf).Select(m => m.name))}] cursor {Cursor.visible} {Cursor.lockState} locked {Local.GetComponent<PlayerState>().IsLocked}"
            + $" fps {Application.targetFrameRate} vy {Local.GetComponent<Rigidbody>().velocity.y:0.##} slots [{string.Join(",", items.Select((item, i) => item ? i + ":" + item.name : null).Where(s => s != null))}]"
            + $" description [{description}] chat {ui.GetChatPanelParent().activeSelf} {remote} stream [{string.Join(" ", LastStream)}]";
    }
}
