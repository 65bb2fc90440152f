// Plays the part of the engine for the game's one scene: lays out the objects the scripts expect,
// with their inspector fields set, runs frames at 30 a second and turns commands into input,
// contacts and application messages.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameScene
{
    /// <summary>
    /// One frame lasts a thirtieth of a second. Wait turns a time into a count of these frames, and
    /// Run ends most commands with one frame so their effect is processed before the screen is
    /// described.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>
    /// Program prints this whenever Run returns false, which happens for an unknown first word or a
    /// wrong number of words.
    /// </summary>
    public const string Usage =
        "commands: tap NAME | press | release | wait SECONDS | touch NAME [side] | pause | unfocus | quit";

    /// <summary>
    /// Build sets these. Describe asks Menu whether the transition is showing, and Touch and
    /// Describe read Gameplay for the current player.
    /// </summary>
    public GameMenu Menu;
    public GameplayState Gameplay;
    public AudioSource SoundOutput;
    /// <summary>
    /// This holds every panel made through Panel, in build order. Describe walks the list, so
    /// panels print in the order they were built.
    /// </summary>
    readonly List<Component> mPanels = new List<Component>();

    /// <summary>A new scene, woken as a scene load would wake it.</summary>
    public static GameScene Load()
    {
        // This destroys every root object and resets clock and input, so a second Load starts from
        // an empty world rather than adding a new scene to the old one.
        Engine.Reset();
        var scene = new GameScene();
        scene.Build();
        return scene;
    }

    void Build()
    {
        // Everything is laid out under an inactive root, so no script wakes before its fields are set.
        var root = new GameObject("Scene");
        root.SetActive(false);
        Transform r = root.transform;

        var mainCamera = Add<Camera>("Main Camera", r);
        // Unity's Camera.main picks the camera tagged MainCamera, so this camera is the main one,
        // not the Gameplay Camera.
        mainCamera.gameObject.tag = "MainCamera";
        // Engine.Step sends OnRenderImage to scripts on objects with an enabled Camera, so this
        // effect runs every frame. Its material is set here, before it wakes.
        mainCamera.gameObject.AddComponent<OutlinePostEffect>().OutlineMaterial = new Material { name = "Outline" };
        Add<Camera>("Gameplay Camera", r).gameObject.AddComponent<GameplayCamera>();
        Add<FPSDisplay>("FPS", r);
        var sound = Add<SoundManager>("SoundManager", r);
        // This makes one clip per SOUND_SFX member name, as many as (int)NUM, each named after its
        // member. The sounds line of Describe therefore prints member names.
        sound.SFX = Enum.GetNames(typeof(SoundManager.SOUND_SFX)).Take((int)SoundManager.SOUND_SFX.NUM)
            .Select(n => new AudioClip { name = n }).ToArray();
        Add<AdsManager>("AdsManager", r);

        // Prefab templates sit under an inactive holder, so only their clones run.
        Transform prefabs = New("Prefabs", r).transform;
        prefabs.gameObject.SetActive(false);
        Gameplay = Add<GameplayState>("GameplayState", r);
        // Coin and FinishFlag react only to an object on the Player layer, so the template goes on
        // that layer. Its collider is solid, not a trigger.
        GameObject player = Piece("Player", prefabs, "Player", 0f, 0f, false);
        player.AddComponent<Player>();
        player.AddComponent<Rigidbody2D>();
        Gameplay.PlayerPrefab = player;
        Gameplay.WinFXPrefab = Add<SpriteRenderer>("WinFX", prefabs).gameObject;
        Gameplay.LoseFXPrefab = Add<SpriteRenderer>("LoseFX", prefabs).gameObject;
        Gameplay.CloudPrefab = Add<SpriteRenderer>("Cloud", prefabs).gameObject;
        Gameplay.SmokePrefab = Add<SpriteRenderer>("Smoke", prefabs).gameObject;
        Gameplay.CuteFace = Add<Animator>("CuteFace", r);
        Gameplay.EasyLevels = new[] { NewLevel("Easy1", prefabs, 0.6f), NewLevel("Easy2", prefabs, 0.5f) };
        Gameplay.NormalLevels = new[] { NewLevel("Normal1", prefabs, 0.3f) };
        Gameplay.HardLevels = new[] { NewLevel("Hard1", prefabs, 0f) };

        Transform canvas = New("Canvas", r).transform;
        Transform fade = New("Fade", canvas).transform;
        // These are three fade images, Fade0 to Fade2, handed to GameMenu as its enter effect.
        // Describe prints (transition) while Menu reports that effect active.
        Image[] effects = Enumerable.Range(0, 3).Select(i => Add<Image>("Fade" + i, fade)).ToArray();

        // Sub-panels are built under MainMenu or IngameMenu. activeInHierarchy follows the
        // parents, so hiding a parent panel also hides its children.
        var main = Panel<cMainMenu>("MainMenu", canvas);
        main.SettingButton = NewButton("Settings", main);
        main.CharacterButton = NewButton("Characters", main);
        main.FlagButton = NewButton("Flags", main);
        var sub = Panel<cSubMainMenu>("SubMainMenu", main.transform);
        sub.MoneyText = NewText("Gold", sub);
        sub.HighScoreText = NewText("Best", sub);
        sub.GameplayButton = NewButton("Play", sub);
        sub.YoImage = Add<Image>("Yo", sub.transform).gameObject;
        var settings = Panel<cSubSettingMenu>("SubSettingMenu", main.transform);
        settings.SoundButton = NewButton("Sound", settings);
        settings.CloseButton = NewButton("CloseSettings", settings);
        settings.SoundEnabledImage = Add<Image>("SoundOn", settings.transform).gameObject;
        settings.SoundDisabledImage = Add<Image>("SoundOff", settings.transform).gameObject;
        // There are twenty character slots and ten flag slots. Their home buttons are named
        // CharacterHome and FlagHome, so tap, which takes the first active object of a name, can
        // reach each one.
        cSubItemMenu characters = NewItemMenu("Character", 20, main);
        cSubItemMenu flags = NewItemMenu("Flag", 10, main);

        var ingame = Panel<cIngameMenu>("IngameMenu", canvas);
        var action = Panel<cSubIngameActionMenu>("SubIngameActionMenu", ingame.transform);
        action.MoneyText = NewText("Gold", action);
        action.ScoreText = NewText("Score", action);
        action.HighScoreText = NewText("Best", action);
        var dead = Panel<cSubIngameDeadMenu>("SubIngameDeadMenu", ingame.transform);
        dead.MoneyText = NewText("Gold", dead);
        dead.ScoreText = NewText("Score", dead);
        dead.HighScoreText = NewText("Best", dead);
        dead.HomeButton = NewButton("Home", dead);
        dead.AdsButton = NewButton("Continue", dead);
        dead.RetryButton = NewButton("Retry", dead);
        dead.GiftButton = NewButton("Gift", dead);
        // GiftIcon is a child of the Gift button, so Describe prints it right after that button
        // when DescribeChildren recurses into it.
        dead.GiftIcon = Add<Image>("GiftIcon", dead.GiftButton.transform);

        var popup = Panel<cPopupOk>("PopupInfo", canvas);
        popup.InfoText = NewText("Info", popup);
        popup.CloseButton = NewButton("OK", popup);

        GameObject menuObject = New("GameMenu", r);
        menuObject.SetActive(false);
        // AddComponent on an inactive object calls no Awake, so the fields below are set before
        // GameMenu receives any message.
        Menu = menuObject.AddComponent<GameMenu>();
        Menu.EnterMenuEffectObjects = effects;
        Menu.MainMenu = main;
        Menu.SubMainMenu = sub;
        Menu.SubSettingMenu = settings;
        Menu.SubCharacterMenu = characters;
        Menu.SubFlagMenu = flags;
        Menu.IngameMenu = ingame;
        Menu.SubIngameActionMenu = action;
        Menu.SubIngameDeadMenu = dead;
        Menu.PopupInfo = popup;

        // The scene is saved showing the main menu alone.
        foreach (Component panel in new Component[] { settings, characters, flags, ingame })
            panel.gameObject.SetActive(false);
        // This wakes every script under the root whose object is active, in hierarchy order.
        // Objects left inactive, such as Prefabs, the hidden panels and GameMenu, wake only when
        // they are activated.
        root.SetActive(true);
        // Build adds no child to the SoundManager object, so this takes the first child that
        // object has once the root is active and its scripts have run Awake and OnEnable.
        SoundOutput = sound.transform.GetChild(0).GetComponent<AudioSource>();
        // GameMenu wakes last, once everything it finds is there.
        menuObject.SetActive(true);
    }

    static GameObject New(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => New(name, parent).AddComponent<T>();

    static Button NewButton(string name, Component parent) => Add<Button>(name, parent.transform);

    static Text NewText(string name, Component parent) => Add<Text>(name, parent.transform);

    T Panel<T>(string name, Transform parent) where T : Component
    {
        var panel = Add<T>(name, parent);
        mPanels.Add(panel);
        return panel;
    }

    /// <summary>
    /// Builds an item menu named Sub plus the item name plus Menu, with one slot per index. Each
    /// slot carries its own Button, so tap can select it by name, e.g. tap Character3.
    /// </summary>
    cSubItemMenu NewItemMenu(string itemName, int slots, Component parent)
    {
        var menu = Panel<cSubItemMenu>("Sub" + itemName + "Menu", parent.transform);
        menu.ItemName = itemName;
        menu.MoneyText = NewText("Gold", menu);
        menu.HomeButton = NewButton(itemName + "Home", menu);
        menu.ItemInfos = new cBaseItem[slots];
        for (int i = 0; i < slots; i++)
        {
            var item = Add<cBaseItem>(itemName + i, menu.transform);
            item.SelectButton = item.gameObject.AddComponent<Button>();
            // Each slot gets one child per eLockType name, in enum order, and only the first child
            // gets an Image. Describe prints the first active lock child, so each slot needs one
            // lock child active.
            item.ItemLocks = Enum.GetNames(typeof(cBaseItem.eLockType)).Select(n => New(n, item.transform)).ToArray();
            item.ItemLocks[0].AddComponent<Image>();
            item.LockText = NewText("Need", item);
            menu.ItemInfos[i] = item;
        }
        return menu;
    }

    /// <summary>
    /// Builds a level template that places ground, coin, spike, box, mover and flag left to right,
    /// from x 0 to 4.5. Coin, spike and flag are triggers and the rest are solid, which decides how
    /// Touch reports contact with each.
    /// </summary>
    static GameObject NewLevel(string name, Transform parent, float moverSpeed)
    {
        GameObject level = New(name, parent);
        level.AddComponent<Level>();
        Piece("Ground", level.transform, "Ground", 0f, -0.5f, false);
        Piece("Coin", level.transform, "Default", 0.8f, 0.5f, true).AddComponent<Coin>();
        Piece("Spike", level.transform, "Obstacle", 1.5f, 0f, true).AddComponent<TriangleObstacle>();
        Piece("Box", level.transform, "Obstacle", 2.5f, 0f, false).AddComponent<SquareObstacle>();
        Piece("Mover", level.transform, "Obstacle", 3.5f, 1f, false).AddComponent<VerticalMoveObstacle>().Speed = moverSpeed;
        GameObject flag = Piece("Flag", level.transform, "Default", 4.5f, 0f, true);
        // FinishFlag.Start sets this renderer's sprite to GameplayState's FlagSprite, so the flag
        // needs the renderer before the level starts.
        flag.AddComponent<SpriteRenderer>();
        flag.AddComponent<FinishFlag>();
        return level;
    }

    static GameObject Piece(string name, Transform parent, string layer, float x, float y, bool trigger)
    {
        GameObject piece = New(name, parent);
        piece.layer = LayerMask.NameToLayer(layer);
        piece.transform.localPosition = new Vector3(x, y);
        piece.AddComponent<Collider2D>().isTrigger = trigger;
        return piece;
    }

    /// <summary>Runs one command; false, changing nothing, for one it does not know.</summary>
    public bool Run(string line)
    {
        // The line splits on single spaces with empty entries dropped, so extra spaces do no harm.
        // Commands are case-sensitive, and tabs do not separate words.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.Length > 0 ? words[0] : string.Empty)
        {
            // GameObject.Find only sees active objects, so a button on a hidden panel is not
            // found. A missing or non-interactable button does nothing, but the command still
            // counts as known and runs a frame.
            case "tap" when words.Length == 2:
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button != null && button.interactable)
                    button.onClick.Invoke();
                break;
            case "press" when words.Length == 1:
            // press and release share one call. The frame run at the end is the one in which Input
            // sees the change.
            case "release" when words.Length == 1:
                Engine.SetMouseButton(words[0] == "press");
                break;
            // The time is parsed with the invariant culture, so 0.5 reads the same in every
            // locale. The case returns without the extra frame because Wait already runs at least
            // one.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Wait(seconds);
                return true;
            // touch NAME side reports a side collision. Any third word other than side makes the
            // command unknown.
            case "touch" when words.Length == 2 || (words.Length == 3 && words[2] == "side"):
                Touch(GameObject.Find(words[1]), words.Length == 3);
                break;
            case "pause" when words.Length == 1:
                // Only pause as true and focus as false can be sent; no command resumes the game
                // or gives focus back.
                Engine.SendApplicationMessage("OnApplicationPause", true);
                break;
            case "unfocus" when words.Length == 1:
                Engine.SendApplicationMessage("OnApplicationFocus", false);
                break;
            case "quit" when words.Length == 1:
                // quit returns without running a frame, and Program stops reading after a quit
                // line.
                Engine.SendApplicationMessage("OnApplicationQuit");
                return true;
            default:
                return false;
        }
        // Every command except wait and quit ends with one frame, so a tap's handlers or a press
        // are processed before Describe.
        Wait(FrameTime);
        return true;
    }

    /// <summary>Runs frames at 30 a second for this long.</summary>
    public void Wait(float seconds)
    {
        // The frame count is max(1, round(seconds / FrameTime)). wait 1 runs 30 frames; wait 0.01
        // rounds to 0 and still runs 1; zero or negative times also run 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / FrameTime)); i++)
            Engine.Step(FrameTime);
    }

    // The player meets a piece of the level as the physics engine would report it: a trigger
    // entered, or a collision from above or from the side.
    void Touch(GameObject piece, bool side)
    {
        // Nothing happens for an unknown name or while Gameplay has no player.
        if (piece == null || Gameplay.Player == null)
            return;
        // The piece must carry a Collider2D, as every object made by Piece does.
        if (piece.GetComponent<Collider2D>().isTrigger)
            Engine.Trigger(Gameplay.Player.gameObject, piece);
        else
            Engine.Collide(Gameplay.Player.gameObject, piece, side ? new Vector2(-1f, 0f) : Vector2.up);
    }

    /// <summary>What the screen shows, and the sounds played since the last call.</summary>
    public string Describe()
    {
        var text = new StringBuilder();
        if (Menu.IsEnterEffectActive())
            text.AppendLine("(transition)");
        // Only panels active in hierarchy are listed, in build order. A nested panel gets its own
        // line because DescribeChildren skips children that are menus.
        foreach (Component panel in mPanels.Where(p => p.gameObject.activeInHierarchy))
        {
            text.Append(panel.name + ":");
            DescribeChildren(panel.transform, text);
            text.AppendLine();
        }
        Player player = Gameplay.Player;
        if (player != null)
        {
            // Level templates sit under the inactive Prefabs holder, and FindObjectOfType only
            // looks at active objects, so only a level outside the holder is named.
            text.AppendLine(string.Format("game: {0}, level {1}, flag {2}, player at {3} facing {4}",
                Gameplay.State, UnityEngine.Object.FindObjectOfType<Level>()?.name, Gameplay.FlagSprite?.name,
                player.transform.position, player.IsMoveRight ? "right" : "left"));
        }
        // Clouds are counted by their clone name. That name also keeps other sprites, such as
        // WinFX or the flag, out of the count.
        int clouds = UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Count(s => s.name == "Cloud(Clone)");
        // Engine.Labels holds what OnGUI drew in the last frame; the first label is the one shown.
        text.AppendLine(string.Format("clouds: {0}, fps label: {1}", clouds, Engine.Labels.FirstOrDefault()));
        if (SoundOutput.Played.Count > 0)
            text.AppendLine("sounds: " + string.Join(", ", SoundOutput.Played.Select(c => c.name)));
        // Played is cleared on every call, so each description lists only the sounds played since
        // the previous one.
        SoundOutput.Played.Clear();
        return text.ToString();
    }

    static void DescribeChildren(Transform parent, StringBuilder text)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            // Inactive children are left out. Nested panels are skipped here because they get
            // their own line.
            if (!child.activeSelf || child.GetComponent<cBaseMenu>() != null)
                continue;
            var item = child.GetComponent<cBaseItem>();
            if (item != null)
            {
                // The selected item pulses.
                string pulse = child.transform.localScale.x != 1f ? " *" : string.Empty;
                // An item prints as its name, the name of its first active lock child, its lock
                // text when not empty, and the pulse mark. Its own children are not walked.
                text.Append("\n  " + child.name + " " + item.ItemLocks.First(l => l.activeSelf).name
                    + (item.LockText.text == string.Empty ? string.Empty : " " + item.LockText.text) + pulse);
                continue;
            }
            // Buttons print in brackets, with off when not interactable; texts print as
            // name=value; anything else prints in parentheses. The walk then goes into the child,
            // which is how GiftIcon shows after Gift.
            if (child.GetComponent<Button>() is Button button)
                text.Append(button.interactable ? " [" + child.name + "]" : " [" + child.name + " off]");
            else if (child.GetComponent<Text>() is Text label)
                text.Append(" " + child.name + "=" + label.text);
            else
                text.Append(" (" + child.name + ")");
            DescribeChildren(child.transform, text);
        }
    }
}
