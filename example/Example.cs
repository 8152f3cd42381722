/*
 * Drives the game's scripts through one session without scenes: it boots the data loader and the
 * PlayMaker managers, builds each scene's objects in code, wires their serialized fields by
 * reflection, then runs fixed 0.125 s frames and feeds touches, keys, mouse drags and collisions
 * while logging the results. Several builders create an object inactive, wire it, then activate
 * it, so Awake and OnEnable already see the wired fields; Start and Update wait for the next
 * Engine.Frame. State is shared through FsmVariables.GlobalVariables, PlayerPrefs behind
 * DataLoader.Instance and the engine's object list. Nothing is cleared between sections, so later
 * sections run alongside every object the earlier ones left active.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the game's scenes in code from its scripts, wires them as the scenes
/// would, runs frames, gives a player's touches, keys and collisions, and prints what the game does.
/// </summary>
public static class Example {

    /// <summary>
    /// Seconds per simulated frame, so Engine.Run turns one second into Math.Round(1 / 0.125) = 8
    /// frames.
    /// </summary>
    public const float Frame = 0.125f;
    /// <summary>
    /// Field names on ColorInterface, used both to build and wire each button and to print the
    /// panel in the same order.
    /// </summary>
    public static readonly string[] PanelButtons = { "m_redUp", "m_redDown", "m_blueLeft", "m_blueRight", "m_greenCW", "m_greenCCW", "m_purpleAppear", "m_purpleDisappear" };

    public static void Main() {
        Debug.Log("== Main menu, device time " + DateTime.Now.ToString("HH:mm"));
        // Set before anything is built, so scripts that check GameCenter.Initialized in Awake or
        // Start find the player already signed in.
        GameCenter.Initialized = true;
        Debug.Log("Game Center: local player signed in");
        Boot();
        Clock clock = BuildClock();
        // Activating after wiring runs the clock's Awake and OnEnable with its arms and pendulum
        // already set; the frame that follows runs its Start and first Update.
        clock.gameObject.SetActive(true);
        Engine.Frame(Frame);
        Debug.Log("Clock: hour arm " + Arm(clock, "HoursArm") + ", minute arm " + Arm(clock, "MinutesArm"));
        for(int i = 0; i < 4; i++) {
            // Each pass runs Math.Round(0.5 / 0.125) = 4 frames before the pendulum angle is read.
            Engine.Run(0.5f, Frame);
            Debug.Log("Pendulum at " + Arm(clock, "Pendulum").ToString("0.#") + " degrees");
        }
        GameHUD hud = new GameObject("GameHUD").AddComponent<GameHUD>();
        hud.Pause(true);
        Debug.Log("Paused: clock sound playing " + clock.audio.isPlaying);
        hud.Pause(false);
        Debug.Log("Resumed: clock sound playing " + clock.audio.isPlaying);

        Debug.Log("== Level: red enabled, green disabled by the level, blue and purple locked");
        // Red, blue, green and purple in that order, so green gets 0 and the other three get 1.
        Configurator(1, 1, 0, 1);
        // DataLoader.Instance is already set here because Boot added the loader to an active
        // object, which runs its Awake at once.
        DataLoader.Instance.SetBool("RedUnlocked", true);
        DataLoader.Instance.SetBool("GreenUnlocked", true);
        ColorInterface panel = BuildPanel();
        panel.gameObject.SetActive(true);
        ShowPanel(panel);
        // Renames the object the ActiveColorableBlock global holds; the global keeps the same
        // object, so FSM events sent to it are logged under "RedBlock".
        Manager("ActiveColorableBlock").gameObject.name = "RedBlock";
        Debug.Log("-- The MenuManager shows the panel; a press on red up");
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmGameObject("ColorInterface").Value.SetActive(true);
        Hold(Button(panel, "m_redUp"), Frame);
        Debug.Log("DoneMoves " + Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value + ", presses of redUp " + DataLoader.Instance.GetInt("redUp", 0));
        Debug.Log("-- A press on locked blue left");
        Hold(Button(panel, "m_blueLeft"), Frame);
        Debug.Log("DoneMoves " + Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value);
        Debug.Log("-- Key C, then Setup() and the next show");
        // The key counts as down only during the next Engine.Frame, which clears it at its end.
        Engine.PressKey(KeyCode.C);
        Engine.Frame(Frame);
        panel.Setup();
        // Toggling off and on runs OnDisable and then OnEnable again, but not Awake, which the
        // engine runs only once per behaviour.
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        ShowPanel(panel);

        PlayerController player = BuildPlayer();
        GameControls controls = BuildControls();
        Engine.Frame(Frame);
        Debug.Log("-- Right held for 1 s");
        // A one-second hold is eight frames between TouchDown and TouchUp.
        Hold(Button(controls, "m_rightButton"), 1);
        Engine.Frame(Frame);
        Debug.Log("Player at " + player.transform.position);
        Button(controls, "m_jumpButton").TouchDown();
        Debug.Log("Jump: player velocity " + player.rigidbody.velocity);
        controls.Disable();
        Debug.Log("Controls disabled: shown " + controls.gameObject.activeSelf);
        controls.Enable();
        Debug.Log("Controls enabled: shown " + controls.gameObject.activeSelf);

        Debug.Log("-- The player lands on a bumper");
        BumperBlock bumper = BuildBumper();
        float time = 0;
        // Waits of 4, 8 and 4 frames, so the hits land at 0, 0.5 and 1.5 s and the last scale is
        // read at 2 s.
        foreach(float wait in new float[] { 0.5f, 1, 0.5f }) {
            // Reset before each hit so every collision starts from the same downward speed.
            player.rigidbody.velocity = new Vector3(0, -5, 0);
            Collide(bumper, player);
            Debug.Log("Hit at " + time + " s: player velocity " + player.rigidbody.velocity);
            Engine.Run(wait, Frame);
            time += wait;
            Debug.Log("At " + time + " s: pad scale " + bumper.transform.FindChild("Mechanism").localScale);
        }

        Debug.Log("-- The player falls in lava");
        Collide(new GameObject("Lava").AddComponent<KillerBlock>(), player);
        Debug.Log("Player active " + player.gameObject.activeSelf + ", LavaDeath " + DataLoader.Instance.GetInt("LavaDeath", 0));

        Debug.Log("== Moon level at hour " + DateTime.Now.Hour);
        MoonLevelControl moon = BuildMoon();
        // MoonLevelControl woke when added, before its fields were set; this frame runs its Start,
        // which is the first call that sees MoonBlock and MoonTutorial.
        Engine.Frame(Frame);
        Debug.Log("Moon block active " + moon.MoonBlock.activeSelf + ", tutorial shown " + moon.MoonTutorial.activeSelf);

        Debug.Log("== Credits");
        Credits credits = BuildCredits();
        Engine.Run(1, Frame);
        Debug.Log("Credits scrolled to " + credits.transform.localPosition.y);
        // The first held call after a release sets the mouse-down flag for one frame; the second
        // held call only moves the position from 100 to 90.
        Engine.SetMouse(true, new Vector3(0, 100, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(true, new Vector3(0, 90, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(false, new Vector3(0, 90, 0));
        Debug.Log("Dragged down 10 px: credits at " + credits.transform.localPosition.y);
        credits.transform.localPosition = new Vector3(0, 3549, 0);
        Engine.Frame(Frame);
        Debug.Log("Past 3550: credits wrapped to " + credits.transform.localPosition.y);
        // One frame per press, since each key press is seen in a single frame only.
        for(int i = 0; i < 2; i++) {
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame(Frame);
        }
        Debug.Log("Level to load: " + Playmaker2ScriptGlobals.GameManager.FsmVariables.GetFsmString("LevelToLoad").Value);
        // Deactivation runs the credits' OnDisable and drops their coroutines.
        credits.gameObject.SetActive(false);

        Debug.Log("== Analytics");
        // Set before the events are logged so every event is logged with this level and move
        // count.
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value = "Level_07";
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value = 12;
        foreach(FlurryPlaymakerBridge.FlurryEvent e in Enum.GetValues(typeof(FlurryPlaymakerBridge.FlurryEvent))) {
            FlurryPlaymakerBridge.LogEvent(e);
        }
        DataLoader.Instance.SetBool("Level_07_Complete", true);
        Debug.Log("-- Level_07_Complete stored");
        FlurryPlaymakerBridge.LogEvent(FlurryPlaymakerBridge.FlurryEvent.LevelComplete);
    }

    /// <summary>
    /// What every scene finds loaded: the DataLoader and the PlayMaker managers.
    /// </summary>
    public static void Boot() {
        // Added first, to an active object, so its Awake sets DataLoader.Instance immediately.
        new GameObject("DataLoader").AddComponent<DataLoader>();
        Manager("GameManager");
        Manager("MenuManager");
        Manager("MusicManager");
    }

    /// <summary>
    /// Stores the new object in the global GameObject of the same name, which is where
    /// Playmaker2ScriptGlobals looks up a manager's FSM.
    /// </summary>
    public static PlayMakerFSM Manager(string name) {
        GameObject o = new GameObject(name);
        FsmVariables.GlobalVariables.GetFsmGameObject(name).Value = o;
        return o.AddComponent<PlayMakerFSM>();
    }

    public static Clock BuildClock() {
        GameObject o = Inactive("Clock");
        o.AddComponent<AudioSource>().Play();
        Clock clock = o.AddComponent<Clock>();
        Engine.Wire(clock, "m_hoursArm", Child(o, "HoursArm"));
        Engine.Wire(clock, "m_minutesArm", Child(o, "MinutesArm"));
        Engine.Wire(clock, "m_pendulum", Child(o, "Pendulum").gameObject);
        return clock;
    }

    public static float Arm(Clock clock, string arm) {
        // Quaternion keeps its Euler angles directly, so this returns the z angle exactly as the
        // script set it.
        return clock.transform.FindChild(arm).localRotation.eulerAngles.z;
    }

    public static void Configurator(int red, int blue, int green, int purple) {
        GameObject o = new GameObject("LevelConfigurator");
        // The tag lets GameObject.FindGameObjectWithTag find this object while it is active.
        o.tag = "LevelConfigurator";
        FsmVariables level = o.AddComponent<PlayMakerFSM>().FsmVariables;
        level.GetFsmInt("Red").Value = red;
        level.GetFsmInt("Blue").Value = blue;
        level.GetFsmInt("Green").Value = green;
        level.GetFsmInt("Purple").Value = purple;
    }

    /// <summary>
    /// The colour panel, inactive as in a loading scene: each button a child with its sprite and a
    /// hidden "Patch", counted under its own name.
    /// </summary>
    public static ColorInterface BuildPanel() {
        GameObject panel = Inactive("ColorInterface");
        ColorInterface colorInterface = panel.AddComponent<ColorInterface>();
        colorInterface.ButtonSound = new AudioClip { name = "click" };
        colorInterface.ErrorSound = new AudioClip { name = "error" };
        foreach(string field in PanelButtons) {
            Transform button = Child(panel, field);
            button.gameObject.AddComponent<tk2dSprite>();
            // Strips the two-character prefix, so "m_redUp" sends "redUp".
            button.gameObject.AddComponent<tk2dButton>().messageParameter = field.Substring(2);
            // Each button carries a hidden Patch child, which ShowPanel reports only when it is
            // active.
            Child(button.gameObject, "Patch").gameObject.SetActive(false);
            Engine.Wire(colorInterface, field, button.GetComponent<tk2dButton>());
        }
        return colorInterface;
    }

    public static tk2dButton Button(Component parent, string name) {
        // The named child must exist; FindChild returns null otherwise and GetComponent then
        // throws.
        return parent.transform.FindChild(name).GetComponent<tk2dButton>();
    }

    public static PlayerController BuildPlayer() {
        GameObject o = new GameObject("Player");
        o.tag = "Player";
        o.AddComponent<Rigidbody>();
        // The Collider is required, because Collide builds a Collision from it and Collision's
        // constructor reads components through it.
        o.AddComponent<Collider>();
        return o.AddComponent<PlayerController>();
    }

    public static GameControls BuildControls() {
        GameObject o = Inactive("GameControls");
        GameControls controls = o.AddComponent<GameControls>();
        foreach(string direction in new string[] { "left", "right", "jump" }) {
            string field = "m_" + direction + "Button";
            tk2dButton button = Child(o, field).gameObject.AddComponent<tk2dButton>();
            button.messageName = direction;
            Engine.Wire(controls, field, button);
        }
        o.SetActive(true);
        return controls;
    }

    public static BumperBlock BuildBumper() {
        GameObject o = Inactive("Bumper");
        BumperBlock bumper = o.AddComponent<BumperBlock>();
        bumper.m_boingAudio = new AudioClip { name = "boing" };
        Transform pad = Child(o, "Mechanism");
        // The pad starts flattened to y scale 0, as the logged scale shows before any hit.
        pad.localScale = new Vector3(1, 0, 1);
        Engine.Wire(bumper, "m_mechanism", pad.gameObject);
        o.SetActive(true);
        return bumper;
    }

    public static void Collide(Component block, Component other) {
        // Calls every one-argument OnCollisionEnter on the block's components that accepts a
        // Collision, whatever its visibility.
        block.gameObject.SendMessage("OnCollisionEnter", new Collision(other.GetComponent<Collider>()));
    }

    public static MoonLevelControl BuildMoon() {
        MoonLevelControl moon = new GameObject("MoonLevel").AddComponent<MoonLevelControl>();
        moon.MoonBlock = new GameObject("MoonBlock");
        moon.MoonTutorial = Inactive("MoonTutorial");
        return moon;
    }

    public static Credits BuildCredits() {
        new GameObject("HardwareKeyManager").AddComponent<HardwareKeyManager>();
        // The key manager is added first so its Update raises Escape presses during the frames the
        // credits run.
        return new GameObject("Credits").AddComponent<Credits>();
    }

    /// <summary>
    /// A touch held for the given seconds, then released.
    /// </summary>
    public static void Hold(tk2dButton button, float seconds) {
        button.TouchDown();
        // Runs round(seconds / Frame) frames, so a hold of one Frame is a single frame and a hold
        // shorter than half a frame runs none.
        Engine.Run(seconds, Frame);
        button.TouchUp();
    }

    static GameObject Inactive(string name) {
        GameObject o = new GameObject(name);
        // Only a Transform exists at this point, so components added later stay asleep until
        // SetActive(true).
        o.SetActive(false);
        return o;
    }

    static Transform Child(GameObject parent, string name) {
        Transform child = new GameObject(name).transform;
        // Setting parent adds the child to the parent's list, which FindChild searches in order,
        // returning the first match.
        child.parent = parent.transform;
        return child;
    }

    static void ShowPanel(ColorInterface panel) {
        Debug.Log("Panel shown " + panel.gameObject.activeSelf + ":");
        foreach(string field in PanelButtons) {
            Transform button = panel.transform.FindChild(field);
            // Prints each button's sprite, message name and whether its Patch is active.
            Debug.Log("  " + field + ": sprite " + button.GetComponent<tk2dSprite>().spriteName + ", message \"" + button.GetComponent<tk2dButton>().messageName + "\"" + (button.FindChild("Patch").gameObject.activeSelf ? ", patch" : ""));
        }
    }
}
