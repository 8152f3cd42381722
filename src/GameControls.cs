/*
 * Connects three on-screen buttons to the scene's PlayerController. Each left or right auto-fire
 * event nudges its Movement value, and the jump button's down event calls Jump. Handlers are added
 * in OnEnable and removed in OnDisable.
 */
using UnityEngine;

/// <summary>
/// Controls the in-game controls for the iPhone/iPad.
/// </summary>
public class GameControls : MonoBehaviour {

    private PlayerController m_player;

    [SerializeField]
    private tk2dButton m_leftButton;
    [SerializeField]
    private tk2dButton m_rightButton;
    [SerializeField]
    private tk2dButton m_jumpButton;

    private bool m_initialized;

	void OnEnable () {
		if(!m_initialized) {
            Initialize();
        }

        m_leftButton.ButtonAutoFireEvent += HandleDirectionalButtonPressed;
        m_rightButton.ButtonAutoFireEvent += HandleDirectionalButtonPressed;
        m_jumpButton.ButtonDownEvent += HandleJumpPressed;
	}

    void OnDisable() {
        m_leftButton.ButtonAutoFireEvent -= HandleDirectionalButtonPressed;
        m_rightButton.ButtonAutoFireEvent -= HandleDirectionalButtonPressed;
        m_jumpButton.ButtonDownEvent -= HandleJumpPressed;
    }

    void Start() {
        // Takes the first PlayerController found in the scene; the handlers below use it without a
        // null check.
        m_player = FindObjectOfType(typeof(PlayerController)) as PlayerController;
    }

    private void Initialize() {
        m_initialized = true;
    }

    public void Disable() {
        gameObject.SetActive(false);
    }

    public void Enable() {
        gameObject.SetActive(true);
    }

    private void HandleJumpPressed(tk2dButton source) {        
        m_player.Jump();
    }

    private void HandleDirectionalButtonPressed(tk2dButton source) {
        // Only a messageName of "right" is positive; any other message, the left button's
        // included, moves left.
        float dir = source.messageName.Equals("right") ? 1 : -1;
        // Each firing adds 7 units per second scaled by frame time, so at 60 fps one firing adds
        // about 0.117 to Movement.
        m_player.Movement += (dir * Time.deltaTime * 7.0f);
    }

}
