/*
 * Tests the game's scripted behaviours end to end: each test builds a scene through Example,
 * drives it frame by frame through Engine, then asserts on transforms, FSM globals, saved
 * counters, Game Center achievements and logged analytics. xUnit makes a new instance per test, so
 * the constructor resets every piece of static state the tests touch before Example.Boot runs.
 * Parallel runs are turned off for the assembly because that state, and the TZ environment
 * variable that SetHour changes, is shared by all tests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of shared/JOBS.md, then the rules the jobs rest on, on scenes built as the example
/// builds them.
/// </summary>
public class JobTests {

    /// <summary>
    /// Fixed frame length for every stepped frame, so expected values such as the credits drag
    /// distance can be written in terms of it.
    /// </summary>
    const float Frame = Example.Frame;

    /// <summary>
    /// Order matters: the engine, globals, analytics log and Game Center state are cleared first,
    /// so that Example.Boot runs on empty state and nothing from an earlier test leaks in.
    /// </summary>
    public JobTests() {
        Engine.Clear();
        FsmVariables.GlobalVariables = new FsmVariables();
        Flurry.Logged.Clear();
        GameCenter.Initialized = false;
        GameCenter.Instance.Achievements.Clear();
        Example.Boot();
    }

    static FsmVariables Globals { get { return FsmVariables.GlobalVariables; } }

    /// <summary>
    /// Sets the process time zone so that local time reads the given hour. The +36 keeps the
    /// dividend positive, because C# % keeps the sign of the dividend, and the result is an offset
    /// from -12 to 11. Example: hour 15 at 10 UTC gives (15-10+36)%24-12 = 5, so TZ becomes
    /// Etc/GMT-5. The sign is flipped because Etc zones count the other way, so that zone is UTC+5
    /// and local time is 15.
    /// </summary>
    static void SetHour(int hour) {
        int offset = (hour - DateTime.UtcNow.Hour + 36) % 24 - 12;
        Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
        // Drops the cached zone so DateTime.Now picks up the new TZ.
        TimeZoneInfo.ClearCachedData();
    }

    [Fact]
    public void ClockShowsTheTimeSwingsAndFollowsPause() {
        SetHour(15);
        Clock clock = Example.BuildClock();
        clock.gameObject.SetActive(true);
        Engine.Frame(Frame);
        // Minutes are read after the first frame, the same way the expected arm angles are built
        // from them.
        int minutes = DateTime.Now.Minute;
        // At hour 15 the hours arm is expected at -90, moved a further half degree per minute,
        // while the minutes arm moves 6 degrees per minute.
        Assert.Equal(-90 - minutes * 0.5f, Example.Arm(clock, "HoursArm"));
        Assert.Equal(-6 * minutes, Example.Arm(clock, "MinutesArm"));
        // Zeroing the arm and running a second checks that the angle is set again from the clock,
        // not kept from before.
        clock.transform.FindChild("HoursArm").localRotation = Quaternion.Euler(0, 0, 0);
        Engine.Run(1, Frame);
        Assert.Equal(-90 - minutes * 0.5f, Example.Arm(clock, "HoursArm"));
        // The pendulum is at 57.6 degrees after one second and back to 0 after two, compared to
        // three decimal places.
        Assert.Equal(57.6f, Example.Arm(clock, "Pendulum"), 3);
        Engine.Run(1, Frame);
        Assert.Equal(0, Example.Arm(clock, "Pendulum"), 3);

        // Pause is expected to stop and restart the clock's sound only while the clock is active.
        // Once the clock is inactive, pausing leaves the sound playing.
        GameHUD hud = new GameObject("GameHUD").AddComponent<GameHUD>();
        hud.Pause(true);
        Assert.False(clock.audio.isPlaying);
        hud.Pause(false);
        Assert.True(clock.audio.isPlaying);
        clock.gameObject.SetActive(false);
        hud.Pause(true);
        Assert.True(clock.audio.isPlaying);
    }

    /// <summary>
    /// Checks one panel button. Its sprite and message must match, the down sound must be "error"
    /// when the message is empty and "click" otherwise, and the child "Patch" must be shown or
    /// hidden as given.
    /// </summary>
    static void AssertButton(ColorInterface panel, string field, string sprite, string message, bool patch) {
        Transform button = panel.transform.FindChild(field);
        Assert.Equal(sprite, button.GetComponent<tk2dSprite>().spriteName);
        Assert.Equal(message, button.GetComponent<tk2dButton>().messageName);
        Assert.Equal(message == "" ? "error" : "click", button.GetComponent<tk2dButton>().buttonDownSound.name);
        Assert.Equal(patch, button.FindChild("Patch").gameObject.activeSelf);
    }

    [Fact]
    public void ColourPanelBuildsEachStateHidesThenRebuildsVisible() {
        Example.Configurator(1, 0, 1, 1);
        foreach(string colour in new string[] { "Red", "Blue", "Green" }) {
            DataLoader.Instance.SetBool(colour + "Unlocked", true);
        }
        ColorInterface panel = Example.BuildPanel();
        // The first activation hides the panel again and registers it in the globals. Only after
        // Setup does a second activation leave it visible.
        panel.gameObject.SetActive(true);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Same(panel.gameObject, Globals.GetFsmGameObject("ColorInterface").Value);
        Assert.True(Globals.GetFsmBool("IsRotationEnabled").Value);
        AssertButton(panel, "m_redUp", "button_up", "moveup", false);
        AssertButton(panel, "m_blueRight", "button_right", "", true);
        AssertButton(panel, "m_greenCCW", "button_rotate_ccw", "rotateccw", false);
        // Purple was never unlocked, so its button shows the blocked sprite with no message and no
        // patch.
        AssertButton(panel, "m_purpleDisappear", "blocked", "", false);

        panel.Setup();
        panel.gameObject.SetActive(true);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void ColourPanelLevelSettings() {
        // Without Example.Configurator, setting RedEnabled directly is enough to make the red down
        // button live.
        ColorInterface kept = Example.BuildPanel();
        kept.RedEnabled = true;
        DataLoader.Instance.SetBool("RedUnlocked", true);
        kept.gameObject.SetActive(true);
        AssertButton(kept, "m_redDown", "button_down", "movedown", false);

        Example.Configurator(2, 0, 0, 0);
        ColorInterface configured = Example.BuildPanel();
        configured.gameObject.SetActive(true);
        AssertButton(configured, "m_redDown", "button_down", "", true);
    }

    [Fact]
    public void ColourButtonPressMovesTheActiveBlock() {
        DataLoader.Instance.SetBool("RedUnlocked", true);
        Example.Configurator(1, 1, 0, 0);
        ColorInterface panel = Example.BuildPanel();
        // Activated twice, because the first activation hides the panel.
        panel.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        PlayMakerFSM block = Example.Manager("ActiveColorableBlock");
        int raised = 0;
        ColorInterface.ColorActivated count = delegate { raised++; };
        // The event is static, so the handler is removed at the end to keep later tests from
        // counting into it.
        ColorInterface.onColorActivated += count;

        // One red press sends a hide event to the menu and a move to the active block, adds one
        // done move and one to the redDown counter, and raises the event once.
        Example.Hold(Example.Button(panel, "m_redDown"), Frame);
        Assert.Equal(new[] { "evt_hide_color_interface" }, Playmaker2ScriptGlobals.MenuManager.receivedEvents);
        Assert.Equal(new[] { "evt_movedown" }, block.receivedEvents);
        Assert.Equal(1, Globals.GetFsmInt("DoneMoves").Value);
        Assert.Equal(1, DataLoader.Instance.GetInt("redDown", 0));
        Assert.Equal(1, raised);

        // Blue and green are not live under this configuration. Pressing them changes no events,
        // moves or counts.
        Example.Hold(Example.Button(panel, "m_blueLeft"), Frame);
        Example.Hold(Example.Button(panel, "m_greenCW"), Frame);
        Assert.Single(block.receivedEvents);
        Assert.Single(Playmaker2ScriptGlobals.MenuManager.receivedEvents);
        Assert.Equal(1, Globals.GetFsmInt("DoneMoves").Value);
        Assert.Equal(1, raised);

        // With no active block the press still counts as a move, so DoneMoves reaches 2.
        Globals.GetFsmGameObject("ActiveColorableBlock").Value = null;
        Example.Hold(Example.Button(panel, "m_redUp"), Frame);
        Assert.Equal(2, Globals.GetFsmInt("DoneMoves").Value);
        ColorInterface.onColorActivated -= count;
    }

    [Fact]
    public void KeyCUnlocksEveryColourForTheNextBuild() {
        Example.Configurator(1, 1, 1, 1);
        ColorInterface panel = Example.BuildPanel();
        panel.gameObject.SetActive(true);
        panel.gameObject.SetActive(true);
        // Key C does not change the buttons already built: purple stays blocked. Only Setup
        // followed by a new activation gives every button a message.
        Engine.PressKey(KeyCode.C);
        Engine.Frame(Frame);
        AssertButton(panel, "m_purpleAppear", "blocked", "", false);
        panel.Setup();
        panel.gameObject.SetActive(false);
        panel.gameObject.SetActive(true);
        foreach(string field in Example.PanelButtons) {
            Assert.NotEqual("", Example.Button(panel, field).messageName);
        }
    }

    [Fact]
    public void ControlsMoveJumpAndHide() {
        PlayerController player = Example.BuildPlayer();
        GameControls controls = Example.BuildControls();
        Engine.Frame(Frame);
        // Holding right for a second and then left for half a second is expected to give x 7 and
        // then 3.5. The frame after each hold comes before the position is read.
        Example.Hold(Example.Button(controls, "m_rightButton"), 1);
        Engine.Frame(Frame);
        Assert.Equal(7, player.transform.position.x, 3);
        Example.Hold(Example.Button(controls, "m_leftButton"), 0.5f);
        Engine.Frame(Frame);
        Assert.Equal(3.5f, player.transform.position.x, 3);

        // The jump is checked straight after touch down, with no frame stepped in between.
        Example.Button(controls, "m_jumpButton").TouchDown();
        Assert.Equal(player.JumpSpeed, player.rigidbody.velocity.y);
        controls.Disable();
        Assert.False(controls.gameObject.activeSelf);
        controls.Enable();
        Assert.True(controls.gameObject.activeSelf);
    }

    [Fact]
    public void BumperBouncesAndIgnoresHitsUntilRetracted() {
        PlayerController player = Example.BuildPlayer();
        BumperBlock bumper = Example.BuildBumper();
        // A collider without a player is sent first. It must not use up the bumper, because the
        // first player hit still bounces.
        Example.Collide(bumper, new GameObject("Crate").AddComponent<Collider>());
        Transform pad = bumper.transform.FindChild("Mechanism");
        float[] velocities = new float[3];
        float[] scales = new float[3];
        float[] waits = { 0.5f, 1, 0.5f };
        // Worked trace: hit 1 sets the y velocity to 11 and the pad is at scale 1 after 0.5 s. Hit
        // 2 comes before the pad is retracted, so the velocity stays -5, and after a further 1 s
        // the pad scale is 0. Hit 3 bounces to 11 again. The x velocity ends at 0.
        for(int i = 0; i < 3; i++) {
            player.rigidbody.velocity = new Vector3(2, -5, 0);
            Example.Collide(bumper, player);
            velocities[i] = player.rigidbody.velocity.y;
            Engine.Run(waits[i], Frame);
            scales[i] = pad.localScale.y;
        }
        Assert.Equal(new[] { 11f, -5, 11 }, velocities);
        Assert.Equal(new[] { 1f, 0, 1 }, scales);
        Assert.Equal(0, player.rigidbody.velocity.x);
    }

    [Fact]
    public void LavaKillsAndCountsTheDeath() {
        GameCenter.Initialized = true;
        PlayerController player = Example.BuildPlayer();
        // With Game Center signed in, one lava death hides the player and adds one to LavaDeath.
        Example.Collide(new GameObject("Lava").AddComponent<KillerBlock>(), player);
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal(1, DataLoader.Instance.GetInt("LavaDeath", 0));
    }

    [Fact]
    public void KillerBlockCountsOnlySignedInAndReportsFromTheFifteenth() {
        PlayerController player = Example.BuildPlayer();
        KillerBlock spikes = new GameObject("Spikes").AddComponent<KillerBlock>();
        spikes.m_type = KillerBlock.Type.Spikes;
        // Signed out, the death still hides the player but is not counted.
        spikes.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.False(player.gameObject.activeSelf);
        Assert.Equal(0, DataLoader.Instance.GetInt("SpikesDeath", 0));

        GameCenter.Initialized = true;
        // Fourteen signed-in deaths give no achievement. The fifteenth makes the count 15 and
        // reports KEBAB at 100.
        for(int i = 0; i < 14; i++) {
            spikes.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        }
        Assert.Empty(GameCenter.Instance.Achievements);
        spikes.gameObject.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
        Assert.Equal(15, DataLoader.Instance.GetInt("SpikesDeath", 0));
        Assert.Equal(100, GameCenter.Instance.Achievements["KEBAB"]);
    }

    [Fact]
    public void MoonDoorOpensOnlyAtOne() {
        GameCenter.Initialized = true;
        // At hour 1 the moon block and tutorial are hidden and DARK_KNIGHT is reported. At hour 2
        // both stay active and nothing is reported.
        SetHour(1);
        MoonLevelControl open = Example.BuildMoon();
        Engine.Frame(Frame);
        Assert.False(open.MoonBlock.activeSelf);
        Assert.False(open.MoonTutorial.activeSelf);
        Assert.Equal(100, GameCenter.Instance.Achievements["DARK_KNIGHT"]);

        GameCenter.Instance.Achievements.Clear();
        SetHour(2);
        MoonLevelControl closed = Example.BuildMoon();
        Engine.Frame(Frame);
        Assert.True(closed.MoonBlock.activeSelf);
        Assert.True(closed.MoonTutorial.activeSelf);
        Assert.Empty(GameCenter.Instance.Achievements);
    }

    [Fact]
    public void CreditsScrollDragWrapAndLeaveOnce() {
        GameCenter.Initialized = true;
        Credits credits = Example.BuildCredits();
        Engine.Run(1, Frame);
        Assert.Equal(new[] { "evt_play_credits" }, Playmaker2ScriptGlobals.MusicManager.receivedEvents);
        Assert.Equal(100, GameCenter.Instance.Achievements["THE_CURIOUS"]);
        Assert.Equal(30, credits.transform.localPosition.y, 3);
        // The mouse is dragged 8 pixels up over one frame. The expected shift is 8 times 90 times
        // the frame length, added to the y of 30 reached after one second.
        Engine.SetMouse(true, new Vector3(0, 100, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(true, new Vector3(0, 108, 0));
        Engine.Frame(Frame);
        Engine.SetMouse(false, Vector3.zero);
        Assert.Equal(30 + 8 * 90 * Frame, credits.transform.localPosition.y, 3);

        // Wrap bounds: at -1510 the credits jump to 3450, and at 3549 they jump to -1400.
        credits.transform.localPosition = new Vector3(0, -1510, 0);
        Engine.Frame(Frame);
        Assert.Equal(3450, credits.transform.localPosition.y);
        credits.transform.localPosition = new Vector3(0, 3549, 0);
        Engine.Frame(Frame);
        Assert.Equal(-1400, credits.transform.localPosition.y);

        // Escape pressed on two frames must send only one LOAD_SCENE, with MainMenu as the level
        // to load.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(Frame);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame(Frame);
        Assert.Equal(new[] { "LOAD_SCENE" }, Playmaker2ScriptGlobals.GameManager.receivedEvents);
        Assert.Equal("MainMenu", Playmaker2ScriptGlobals.GameManager.FsmVariables.GetFsmString("LevelToLoad").Value);
        // Turning the credits off sends evt_track_finished as the second music event.
        credits.gameObject.SetActive(false);
        Assert.Equal("evt_track_finished", Playmaker2ScriptGlobals.MusicManager.receivedEvents[1]);
    }

    [Fact]
    public void AnalyticsCarryLevelMovesAndFirstCompletionOnce() {
        Globals.GetFsmString("CurrentLevel").Value = "L3";
        Globals.GetFsmInt("DoneMoves").Value = 12;
        // Every event is logged with level L3 and 12 done moves. Moves appears only on
        // LevelComplete, LevelCompleteFirstTime and CrownCollected, so TryGetValue treats it as
        // optional.
        foreach(FlurryPlaymakerBridge.FlurryEvent e in Enum.GetValues(typeof(FlurryPlaymakerBridge.FlurryEvent))) {
            FlurryPlaymakerBridge.LogEvent(e);
        }
        // Once L3_Complete is set, the later LevelComplete is logged with no first-time entry
        // after it.
        DataLoader.Instance.SetBool("L3_Complete", true);
        FlurryPlaymakerBridge.LogEvent(FlurryPlaymakerBridge.FlurryEvent.LevelComplete);

        List<string> logged = new List<string>();
        foreach(KeyValuePair<string, Dictionary<string, string>> e in Flurry.Logged) {
            string moves;
            logged.Add(e.Key + " " + e.Value["Level"] + (e.Value.TryGetValue("Moves", out moves) ? " " + moves : ""));
        }
        Assert.Equal(new[] { "PlayerDeath L3", "LevelStarted L3", "LevelRestarted L3", "LevelComplete L3 12", "LevelCompleteFirstTime L3 12", "CrownCollected L3 12", "LevelComplete L3 12" }, logged);
    }
}
