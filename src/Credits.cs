/*
 * Runs the credits screen: on start it asks the music FSM for the credits track and reports an
 * achievement when GameCenter is ready. Each frame the panel scrolls upward by itself, or follows
 * vertical pointer drags while the button is held, and wraps between two local Y limits. Escape,
 * reported by HardwareKeyManager, loads the main menu through the game manager FSM only once.
 */
using UnityEngine;

/// <summary>
/// Controls the credits panel.
/// </summary>
public class Credits : MonoBehaviour {

    private bool m_dragging;
    /// <summary>
    /// Pointer position from the previous frame; it is reset on the press frame, so the first drag
    /// frame moves by zero.
    /// </summary>
    Vector3 m_lastPosition;

    private bool loading;

    void Start() {
        Playmaker2ScriptGlobals.MusicManager.SendEvent("evt_play_credits");

        if(GameCenter.Initialized) {
            GameCenter.Instance.ReportAchievementProgress("THE_CURIOUS", 100);
        }
    }

    void OnEnable() {
        HardwareKeyManager.onKeyPressed += HandleHardwareKeyManageronKeyPressed;
    }

    void OnDisable() {
        HardwareKeyManager.onKeyPressed -= HandleHardwareKeyManageronKeyPressed;
        // Leaving the credits tells the music FSM the track has finished.
        Playmaker2ScriptGlobals.MusicManager.SendEvent("evt_track_finished");
    }

    void HandleHardwareKeyManageronKeyPressed (KeyCode key) {
        if(key == KeyCode.Escape) {
            MainMenu();
        }
    }

    void Update() {
        m_dragging = Input.GetMouseButton(0);
        if(!m_dragging) {
            // Auto-scroll runs at 30 units per second regardless of frame rate.
            transform.position += Vector3.up * 30.0f*Time.deltaTime;
        }
        else {
            if(Input.GetMouseButtonDown(0)) {
                m_lastPosition = Input.mousePosition;
            }
            Vector3 pos = Input.mousePosition;
            // A 10-pixel upward drag at 60 fps moves the panel 10 * 90 / 60 = 15 units.
            transform.position += (pos.y-m_lastPosition.y) * Vector3.up * 90.0f * Time.deltaTime;
            m_lastPosition = pos;
        }

        // Below -1500 the panel jumps to 3450, and above 3550 it jumps to -1400; each jump lands
        // 100 units inside the opposite limit, so it does not wrap straight back.
        if(transform.localPosition.y < -1500) {
            transform.localPosition = new Vector3(transform.localPosition.x, 3450, transform.localPosition.z);
        }
        if(transform.localPosition.y > 3550) {
            transform.localPosition = new Vector3(transform.localPosition.x, -1400, transform.localPosition.z);

        }
    }

    private void MainMenu() {
        if(loading) {
            return;
        }
        // Set before the load event, so repeated Escape presses while loading are ignored.
        loading = true;

        Playmaker2ScriptGlobals.GameManager.FsmVariables.GetFsmString("LevelToLoad").Value = "MainMenu";
        Playmaker2ScriptGlobals.GameManager.SendEvent("LOAD_SCENE");
    }
}
