/*
 * Configures and drives the in-game panel of four colour button pairs. Awake reads which colours
 * the level allows from a tagged PlayMaker configurator. EnableColorPanel runs on the first enable
 * or after Setup; it combines those flags with unlock flags stored in DataLoader to pick a state
 * per pair, then sets each button's sprite, message name and press sound. A press on a button with
 * a message hides the panel, forwards "evt_" plus the message to the active colourable block,
 * counts a move and a per-parameter usage count, and raises onColorActivated.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Displays in-game interface to control color blocks.
/// </summary>
public class ColorInterface : MonoBehaviour {

    #region Public Properties
    /// <summary>
    /// Color enabling state. Determines if a color interface is displayed or hidden and, in the case of visible, inactive controls.
    /// </summary>
    public enum ColorEnablingState {
        /// <summary>
        /// EnableColorPanel computes this per colour from the level flag and the DataLoader unlock
        /// flag, and Unavailable overrides the other two.
        /// </summary>
        Enabled = 0,
        Disabled = 1,
        Unavailable = 2
    };

    /// <summary>
    /// Block colors.
    /// </summary>
    public enum Colors {
        Red = 0,
        Blue = 1,
        Green = 2,
        Purple = 3,
        White = 4,
        Black = 5
    };

    public delegate void ColorActivated();
    /// <summary>
    /// Raised after each accepted press, once the move and usage counters are updated; the event is
    /// static, so subscribers hear every instance and must unsubscribe themselves.
    /// </summary>
    public static event ColorActivated onColorActivated;

    /// <summary>
    /// Currrent Level Setting. Determines if control groups must be enabled or disabled by default.
    /// </summary>
    public bool RedEnabled = false, BlueEnabled = false, GreenEnabled = false, PurpleEnabled = false;

    /// <summary>
    /// UI Sounds
    /// </summary>
    public AudioClip ButtonSound;
    public AudioClip ErrorSound;
    #endregion

    #region Controls
    [SerializeField]
    private GameHUD m_gameHUD;

	[SerializeField]
    private GameObject m_redArea;
    [SerializeField]
    private tk2dButton m_redUp;
    [SerializeField]
    private tk2dButton m_redDown;

    [SerializeField]
    private GameObject m_blueArea;
    [SerializeField]
    private tk2dButton m_blueLeft;
    [SerializeField]
    private tk2dButton m_blueRight;

    [SerializeField]
    private GameObject m_greenArea;
    [SerializeField]
    private tk2dButton m_greenCW;
    [SerializeField]
    private tk2dButton m_greenCCW;

    [SerializeField]
    private GameObject m_purpleArea;
    [SerializeField]
    private tk2dButton m_purpleAppear;
    [SerializeField]
    private tk2dButton m_purpleDisappear;
    #endregion

    /// <summary>
    /// Set at the end of EnableColorPanel; once it is true, OnEnable reruns the setup only when
    /// Setup has set m_update.
    /// </summary>
    private bool m_initialized;
    /// <summary>
    /// Set by Setup and cleared at the end of EnableColorPanel; it also decides whether the panel
    /// hides itself after setup.
    /// </summary>
    private bool m_update;

    void Awake() {
        PlayMakerFSM configurator = null;
        // FindGameObjectWithTag throws if the tag is undefined, and GetComponent on a null result
        // throws too; the catch logs either case and leaves configurator null.
        try {
            configurator = GameObject.FindGameObjectWithTag("LevelConfigurator").GetComponent<PlayMakerFSM>();
        }
        catch {
            Debug.LogWarning("No LevelConfigurator found!");
        }

        if(configurator == null) {
            // Without a configurator, the inspector values of the four flags stay in effect.
            return;
        }

        // A colour counts as enabled only when its FSM int is exactly 1; any other value disables
        // it.
        RedEnabled = configurator.FsmVariables.GetFsmInt("Red").Value == 1;
        BlueEnabled = configurator.FsmVariables.GetFsmInt("Blue").Value == 1;
        GreenEnabled = configurator.FsmVariables.GetFsmInt("Green").Value == 1;
        PurpleEnabled = configurator.FsmVariables.GetFsmInt("Purple").Value == 1;
    }

    void OnEnable() {
        m_redUp.ButtonPressedEvent += HandleButtonPressed;
        m_redDown.ButtonPressedEvent += HandleButtonPressed;
        m_blueLeft.ButtonPressedEvent += HandleButtonPressed;
        m_blueRight.ButtonPressedEvent += HandleButtonPressed;
        m_greenCW.ButtonPressedEvent += HandleButtonPressed;
        m_greenCCW.ButtonPressedEvent += HandleButtonPressed;
        m_purpleAppear.ButtonPressedEvent += HandleButtonPressed;
        m_purpleDisappear.ButtonPressedEvent += HandleButtonPressed;

        // The setup coroutine runs on the first enable and on enables after Setup; other
        // re-enables only resubscribe and keep the button setup already applied.
        if(!m_initialized || m_update) {
            StartCoroutine("EnableColorPanel");
        }
    }

    /// <summary>
    /// Mirrors OnEnable, so a hidden panel receives no presses and handlers are never added twice.
    /// </summary>
    void OnDisable() {
        m_redUp.ButtonPressedEvent -= HandleButtonPressed;
        m_redDown.ButtonPressedEvent -= HandleButtonPressed;
        m_blueLeft.ButtonPressedEvent -= HandleButtonPressed;
        m_blueRight.ButtonPressedEvent -= HandleButtonPressed;
        m_greenCW.ButtonPressedEvent -= HandleButtonPressed;
        m_greenCCW.ButtonPressedEvent -= HandleButtonPressed;
        m_purpleAppear.ButtonPressedEvent -= HandleButtonPressed;
        m_purpleDisappear.ButtonPressedEvent -= HandleButtonPressed;
    }

    private void HandleButtonPressed(tk2dButton source) {
        // Disabled and Unavailable buttons get an empty messageName, so pressing them does nothing
        // here.
        if(source.messageName.Equals(string.Empty)) {
            return;
        }

        // The panel is hidden before the block acts, even when no block is active.
        Playmaker2ScriptGlobals.MenuManager.SendEvent("evt_hide_color_interface");

        PlayMakerFSM activeBlock = Playmaker2ScriptGlobals.ActiveColorableBlock;
        if(activeBlock != null) {
            // For example, the red up button sends "evt_moveup"; with no active block, the press
            // still counts as a move below.
            activeBlock.SendEvent("evt_" + source.messageName);
        }

        // One more move
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value++;

        // messageParameter is the DataLoader key counting presses of this kind. count holds the
        // value before this press, so a stored 4 becomes 5 while 4 goes to CheckForAchievements.
        int count = DataLoader.Instance.GetInt(source.messageParameter, 0);
        DataLoader.Instance.SetInt(source.messageParameter, (count+1));

        if(GameCenter.Initialized) {
            CheckForAchievements(source.messageParameter, count);
        }
        if(null != onColorActivated) {
            onColorActivated();
        }
    }
    
    void Update() {
        // The C key sets all four unlock flags; the visible buttons change only when
        // EnableColorPanel next runs.
        if(Input.GetKeyDown(KeyCode.C)) {
            EnableAllColors();
        }
    }

    void CheckForAchievements(string type, int count) {
    }

    void EnableAllColors() {
        DataLoader.Instance.SetBool("RedUnlocked", true);
        DataLoader.Instance.SetBool("BlueUnlocked", true);
        DataLoader.Instance.SetBool("GreenUnlocked", true);
        DataLoader.Instance.SetBool("PurpleUnlocked", true);
    }

    /// <summary>
    /// Marks the panel for a rebuild: the next OnEnable reruns EnableColorPanel, and at its end the
    /// panel stays active instead of hiding.
    /// </summary>
    public void Setup() {
        m_update = true;
    }

    private IEnumerator EnableColorPanel() {
        // Waits frame by frame for the DataLoader singleton, since the unlock flags below come
        // from it.
        while(DataLoader.Instance == null) {
            yield return new WaitForEndOfFrame();
        }

        // Level flags give Enabled or Disabled, and a missing unlock then overrides either. Green
        // allowed by the level but with GreenUnlocked false or absent ends up Unavailable.
        ColorEnablingState redState = RedEnabled ? ColorEnablingState.Enabled : ColorEnablingState.Disabled;
        ColorEnablingState blueState = BlueEnabled ? ColorEnablingState.Enabled : ColorEnablingState.Disabled;
        ColorEnablingState greenState = GreenEnabled ? ColorEnablingState.Enabled : ColorEnablingState.Disabled;
        ColorEnablingState purpleState = PurpleEnabled ? ColorEnablingState.Enabled : ColorEnablingState.Disabled;

        // If the datastore disables this color, override level configurator
        if(!DataLoader.Instance.GetBool("RedUnlocked", false)) {
            redState = ColorEnablingState.Unavailable;
        }
        if(!DataLoader.Instance.GetBool("BlueUnlocked", false)) {
            blueState = ColorEnablingState.Unavailable;
        }
        if(!DataLoader.Instance.GetBool("GreenUnlocked", false)) {
            greenState = ColorEnablingState.Unavailable;
        }
        if(!DataLoader.Instance.GetBool("PurpleUnlocked", false)) {
            purpleState = ColorEnablingState.Unavailable;
        }

        Debug.Log(purpleState);

        // Each switch applies one pattern to a pair. Enabled sets the normal sprite, the message
        // forwarded by HandleButtonPressed and ButtonSound. Disabled keeps the sprite, shows the
        // child named Patch, empties the message and uses ErrorSound. Unavailable swaps in the
        // "blocked" sprite, empties the message and uses ErrorSound.
        switch(redState) {
            case ColorEnablingState.Enabled:
                m_redUp.GetComponent<tk2dSprite>().SetSprite("button_up");
                m_redUp.messageName = "moveup";
                m_redUp.buttonDownSound = ButtonSound;
    
                m_redDown.GetComponent<tk2dSprite>().SetSprite("button_down");
                m_redDown.messageName = "movedown";
                m_redDown.buttonDownSound = ButtonSound;
            break;
            case ColorEnablingState.Disabled:
                m_redUp.GetComponent<tk2dSprite>().SetSprite("button_up");
                // Every button of a Disabled pair needs a child named Patch; otherwise FindChild
                // returns null and .gameObject throws.
                m_redUp.transform.FindChild("Patch").gameObject.SetActive(true);
                m_redUp.messageName = string.Empty;
                m_redUp.buttonDownSound = ErrorSound;

                m_redDown.GetComponent<tk2dSprite>().SetSprite("button_down");
                m_redDown.transform.FindChild("Patch").gameObject.SetActive(true);
                m_redDown.messageName = string.Empty;
                m_redDown.buttonDownSound = ErrorSound;
            break;
            case ColorEnablingState.Unavailable:
                // The blocked sprite replaces the arrow, so both Unavailable buttons look the
                // same.
                m_redUp.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_redUp.messageName = string.Empty;
                m_redUp.buttonDownSound = ErrorSound;

                m_redDown.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_redDown.messageName = string.Empty;
                m_redDown.buttonDownSound = ErrorSound;
            break;
        }

        // Blue sends moveleft and moveright.
        switch(blueState) {
            case ColorEnablingState.Enabled:
                m_blueLeft.GetComponent<tk2dSprite>().SetSprite("button_left");
                m_blueLeft.messageName = "moveleft";
                m_blueLeft.buttonDownSound = ButtonSound;

                m_blueRight.GetComponent<tk2dSprite>().SetSprite("button_right");
                m_blueRight.messageName = "moveright";
                m_blueRight.buttonDownSound = ButtonSound;
                break;
            case ColorEnablingState.Disabled:
                m_blueLeft.GetComponent<tk2dSprite>().SetSprite("button_left");
                m_blueLeft.transform.FindChild("Patch").gameObject.SetActive(true);
                m_blueLeft.messageName = string.Empty;
                m_blueLeft.buttonDownSound = ErrorSound;

                m_blueRight.GetComponent<tk2dSprite>().SetSprite("button_right");
                m_blueRight.transform.FindChild("Patch").gameObject.SetActive(true);
                m_blueRight.messageName = string.Empty;
                m_blueRight.buttonDownSound = ErrorSound;
            break;
            case ColorEnablingState.Unavailable:
                m_blueLeft.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_blueLeft.messageName = string.Empty;
                m_blueLeft.buttonDownSound = ErrorSound;

                m_blueRight.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_blueRight.messageName = string.Empty;
                m_blueRight.buttonDownSound = ErrorSound;
            break;
        }

        // Green sends rotatecw and rotateccw.
        switch(greenState) {
            case ColorEnablingState.Enabled:
                m_greenCW.GetComponent<tk2dSprite>().SetSprite("button_rotate_cw");
                m_greenCW.messageName = "rotatecw";
                m_greenCW.buttonDownSound = ButtonSound;

                m_greenCCW.GetComponent<tk2dSprite>().SetSprite("button_rotate_ccw");
                m_greenCCW.messageName = "rotateccw";
                m_greenCCW.buttonDownSound = ButtonSound;
                break;
            case ColorEnablingState.Disabled:
                m_greenCW.GetComponent<tk2dSprite>().SetSprite("button_rotate_cw");
                m_greenCW.transform.FindChild("Patch").gameObject.SetActive(true);
                m_greenCW.messageName = string.Empty;
                m_greenCW.buttonDownSound = ErrorSound;

                m_greenCCW.GetComponent<tk2dSprite>().SetSprite("button_rotate_ccw");
                m_greenCCW.transform.FindChild("Patch").gameObject.SetActive(true);
                m_greenCCW.messageName = string.Empty;
                m_greenCCW.buttonDownSound = ErrorSound;
            break;
            case ColorEnablingState.Unavailable:
                m_greenCW.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_greenCW.messageName = string.Empty;
                m_greenCW.buttonDownSound = ErrorSound;

                m_greenCCW.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_greenCCW.messageName = string.Empty;
                m_greenCCW.buttonDownSound = ErrorSound;
            break;
        }

        switch(purpleState) {
            case ColorEnablingState.Enabled:
                m_purpleAppear.GetComponent<tk2dSprite>().SetSprite("button_appear");
                m_purpleAppear.messageName = "appear";
                m_purpleAppear.buttonDownSound = ButtonSound;

                m_purpleDisappear.GetComponent<tk2dSprite>().SetSprite("button_disappear");
                m_purpleDisappear.messageName = "disappear";
                m_purpleDisappear.buttonDownSound = ButtonSound;
                break;
            case ColorEnablingState.Disabled:
                m_purpleAppear.GetComponent<tk2dSprite>().SetSprite("button_appear");
                m_purpleAppear.transform.FindChild("Patch").gameObject.SetActive(true);
                m_purpleAppear.messageName = string.Empty;
                m_purpleAppear.buttonDownSound = ErrorSound;

                m_purpleDisappear.GetComponent<tk2dSprite>().SetSprite("button_disappear");
                m_purpleDisappear.transform.FindChild("Patch").gameObject.SetActive(true);
                m_purpleDisappear.messageName = string.Empty;
                m_purpleDisappear.buttonDownSound = ErrorSound;
            break;
            case ColorEnablingState.Unavailable:
                m_purpleAppear.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_purpleAppear.messageName = string.Empty;
                m_purpleAppear.buttonDownSound = ErrorSound;

                m_purpleDisappear.GetComponent<tk2dSprite>().SetSprite("blocked");
                m_purpleDisappear.messageName = string.Empty;
                m_purpleDisappear.buttonDownSound = ErrorSound;
            break;
        }
        // Marks setup done, so later plain re-enables skip this coroutine.
        m_initialized = true;
        
        // Publishes this panel to the PlayMaker globals and exposes the level's green flag, not
        // its unlock state, as IsRotationEnabled.
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmGameObject("ColorInterface").Value = gameObject;
        Playmaker2ScriptGlobals.GlobalVariables.GetFsmBool("IsRotationEnabled").Value = GreenEnabled;

        // On the first run the panel hides itself right after setup, and OnDisable unsubscribes
        // the buttons. After Setup the panel stays visible and the rebuild flag is cleared.
        if(!m_update) {
            gameObject.SetActive(false);
        }
        else {
            m_update = false;
        }
    }
}
