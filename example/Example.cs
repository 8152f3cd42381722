using System;
using UnityEngine;

/// <summary>
/// Does the engine's part: builds the game's scenes in code from its scripts, wires them as the scenes
/// would, runs frames, gives a player's touches, keys and collisions, and prints what the game does.
/// </summary>
public static class Example {

    const float Frame = 0.125f;

    public static void Main() {
        Debug.Log("== Main menu, device time " + DateTime.Now.ToString("HH:mm"));
        GameCenter.Initialized = true;
        Debug.Log("Game Center: local player signed in");
        new GameObject("DataLoader").AddComponent<DataLoader>();
        Manager("GameManager");
        Manager("MenuManager");
        Manager("MusicManager");

        GameObject clockObject = Inactive("Clock");
        clockObject.AddComponent<AudioSource>().Play();
        Clock clock = clockObject.AddComponent<Clock>();
        Transform hoursArm = Child(clockObject, "HoursArm");
        Transform minutesArm = Child(clockObject, "MinutesArm");
        Transform pendulum = Child(clockObject, "Pendulum");
        Engine.Wire(clock, "m_hoursArm", hoursArm);
        Engine.Wire(clock, "m_minutesArm", minutesArm);
        Engine.Wire(clock, "m_pendulum", pendulum.gameObject);
        clockObject.SetActive(true);
        Engine.Frame(Frame);
        Debug.Log("Clock: hour arm " + hoursArm.localRotation.eulerAngles.z + ", minute arm " + minutesArm.localRotation.eulerAngles.z);
        for(int i = 0; i < 4; i++) {
            Engine.Run(0.5f, Frame);
            Debug.Log("Pendulum at " + pendulum.localRotation.eulerAngles.z.ToString("0.#") + " degrees");
        }
        GameHUD hud = new GameObject("GameHUD").AddComponent<GameHUD>();
        hud.Pause(true);
        Debug.Log("Paused: clock sound playing " + clock.audio.isPlaying);
        hud.Pause(false);
        Debug.Log("Resumed: clock sound playing " + clock.audio.isPlaying);

        Debug.Log("== Level: red enabled, green disabled by the level, blue and purple locked");
        GameObject configurator = new GameObject("LevelConfigurator");
        configurator.tag = "LevelConfigurator";
        FsmVariables level = configurator.AddComponent<PlayMakerFSM>().FsmVariables;
        level.GetFsmInt("Red").Value = 1;
        level.GetFsmInt("Blue").Value = 1;
        level.GetFsmInt("Green").Value = 0;
        level.GetFsmInt("Purple").Value = 1;
        DataLoader.Instance.SetBool("RedUnlocked", true);
        DataLoader.Instance.SetBool("GreenUnlocked", true);

        GameObject panel = Inactive("ColorInterface");
        ColorInterface colorInterface = panel.AddComponent<ColorInterface>();
        colorInterface.ButtonSound = new AudioClip { name = "click" };
        colorInterface.ErrorSound = new AudioClip { name = "error" };
        string[] buttons = { "m_redUp", "m_redDown", "m_blueLeft", "m_blueRight", "m_greenCW", "m_greenCCW", "m_purpleAppear", "m_purpleDisappear" };
        foreach(string field in buttons) {
            GameObject button = new GameObject(field);
            button.transform.parent = panel.transform;
            button.AddComponent<tk2dSprite>();
            button.AddComponent<tk2dButton>().messageParameter = field.Substring(2);
            Child(button, "Patch").gameObject.SetActive(false);
            Engine.Wire(colorInterface, field, button.GetComponent<tk2dButton>());
        }
        panel.SetActive(true);
        ShowPanel(panel, buttons);

        GameObject block = Manager("ActiveColorableBlock").gameObject;
        block.name = "RedBlock";
        Debug.Log("-- The MenuManager shows the panel; a press on red up");
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmGameObject("ColorInterface").Value.SetActive(true);
        Press(panel.transform.FindChild("m_redUp").GetComponent<tk2dButton>());
        Debug.Log("DoneMoves " + Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value + ", presses of redUp " + DataLoader.Instance.GetInt("redUp", 0));
        Debug.Log("-- A press on locked blue left");
        Press(panel.transform.FindChild("m_blueLeft").GetComponent<tk2dButton>());
        Debug.Log("DoneMoves " + Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value);
        Debug.Log("-- Key C, then Setup() and the next show");
        Engine.PressKey(KeyCode.C);
        Engine.Frame(Frame);
        colorInterface.Setup();
        panel.SetActive(false);
        panel.SetActive(true);
        ShowPanel(panel, buttons);

        GameObject player = new GameObject("Player");
        player.tag = "Player";
        Rigidbody body = player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>();
        player.AddComponent<PlayerController>();
        GameObject controlsObject = Inactive("GameControls");
        GameControls controls = controlsObject.AddComponent<GameControls>();
        tk2dButton right = ControlButton(controls, "m_rightButton", "right");
        ControlButton(controls, "m_leftButton", "left");
        tk2dButton jump = ControlButton(controls, "m_jumpButton", "jump");
        controlsObject.SetActive(true);
        Engine.Frame(Frame);
        Debug.Log("-- Right held for 1 s");
        right.TouchDown();
        Engine.Run(1, Frame);
        right.TouchUp();
        Engine.Frame(Frame);
        Debug.Log("Player at " + player.transform.position);
        jump.TouchDown();
        jump.TouchUp();
        Debug.Log("Jump: player velocity " + body.velocity);
        controls.Disable();
        Debug.Log("Controls disabled: shown " + controlsObject.activeSelf);
        controls.Enable();
        Debug.Log("Controls enabled: shown " + controlsObject.activeSelf);

        Debug.Log("-- The player lands on a bumper");
        GameObject bumperObject = Inactive("Bumper");
        BumperBlock bumper = bumperObject.AddComponent<BumperBlock>();
        bumper.m_boingAudio = new AudioClip { name = "boing" };
        Transform pad = Child(bumperObject, "Mechanism");
        pad.localScale = new Vector3(1, 0, 1);
        Engine.Wire(bumper, "m_mechanism", pad.gameObject);
        bumperObject.SetActive(true);
        float time = 0;
        foreach(float wait in new float[] { 0.5f, 1, 0.5f }) {
            body.velocity = new Vector3(0, -5, 0);
            bumperObject.SendMessage("OnCollisionEnter", new Collision(player.GetComponent<Collider>()));
            Debug.Log("Hit at " + time + " s: player velocity " + body.velocity);
            Engine.Run(wait, Frame);
            time += wait;
            Debug.Log("At " + time + " s: pad scale " + pad.localScale);
        }

        Debug.Log("-- The player falls in lava");
        KillerBlock lava = new GameObject("Lava").AddComponent<KillerBlock>();
        lava.gameObject.SendMessage("OnCollisionEnter", new Collision(player.GetComponent<Collider>()));
        Debug.Log("Player active " + player.activeSelf + ", LavaDeath " + DataLoader.Instance.GetInt("LavaDeath", 0));

        Debug.Log("== Moon level at hour " + DateTime.Now.Hour);
        MoonLevelControl moon = Inactive("MoonLevel").AddComponent<MoonLevelControl>();
        moon.MoonBlock = new GameObject("MoonBlock");
        moon.MoonTutorial = Inactive("MoonTutorial");
        moon.gameObject.SetActive(true);
        Engine.Frame(Frame);
        Debug.Log("Moon block active " + moon.MoonBlock.activeSelf + ", tutorial shown " + moon.MoonTutorial.activeSelf);

        Debug.Log("== Credits");
        new GameObject("HardwareKeyManager").AddComponent<HardwareKeyManager>();
        GameObject credits = new GameObject("Credits");
        credits.AddComponent<Credits>();
        Engine.Run(1, Frame);
        Debug.Log("Credits scrolled to " + credits.transform.localPosition.y);
        Engine.SetMouse(true, new Vector3(0, 100, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(true, new Vector3(0, 90, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(false, new Vector3(0, 90, 0));
        Debug.Log("Dragged down 10 px: credits at " + credits.transform.localPosition.y);
        credits.transform.localPosition = new Vector3(0, 3549, 0);
        Engine.Frame(Frame);
        Debug.Log("Past 3550: credits wrapped to " + credits.transform.localPosition.y);
        for(int i = 0; i < 2; i++) {
            Engine.PressKey(KeyCode.Escape);
            Engine.Frame(Frame);
        }
        Debug.Log("Level to load: " + Playmaker2ScriptGlobals.GameManager.FsmVariables.GetFsmString("LevelToLoad").Value);
        credits.SetActive(false);

        Debug.Log("== Analytics");
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value = "Level_07";
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value = 12;
        foreach(FlurryPlaymakerBridge.FlurryEvent e in Enum.GetValues(typeof(FlurryPlaymakerBridge.FlurryEvent))) {
            FlurryPlaymakerBridge.LogEvent(e);
        }
        DataLoader.Instance.SetBool("Level_07_Complete", true);
        Debug.Log("-- Level_07_Complete stored");
        FlurryPlaymakerBridge.LogEvent(FlurryPlaymakerBridge.FlurryEvent.LevelComplete);
    }

    static GameObject Inactive(string name) {
        GameObject o = new GameObject(name);
        o.SetActive(false);
        return o;
    }

    static Transform Child(GameObject parent, string name) {
        Transform child = new GameObject(name).transform;
        child.parent = parent.transform;
        return child;
    }

    static PlayMakerFSM Manager(string name) {
        GameObject o = new GameObject(name);
        FsmVariables.GlobalVariables.GetFsmGameObject(name).Value = o;
        return o.AddComponent<PlayMakerFSM>();
    }

    static tk2dButton ControlButton(GameControls controls, string field, string messageName) {
        tk2dButton button = new GameObject(field).AddComponent<tk2dButton>();
        button.messageName = messageName;
        Engine.Wire(controls, field, button);
        return button;
    }

    static void Press(tk2dButton button) {
        button.TouchDown();
        Engine.Frame(Frame);
        button.TouchUp();
    }

    static void ShowPanel(GameObject panel, string[] buttons) {
        Debug.Log("Panel shown " + panel.activeSelf + ":");
        foreach(string field in buttons) {
            Transform button = panel.transform.FindChild(field);
            Debug.Log("  " + field + ": sprite " + button.GetComponent<tk2dSprite>().spriteName + ", message \"" + button.GetComponent<tk2dButton>().messageName + "\"" + (button.FindChild("Patch").gameObject.activeSelf ? ", patch" : ""));
        }
    }
}
