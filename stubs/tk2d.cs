// Stand-in for the 2D Toolkit plug-in: tk2dButton, touched through the engine's part, and tk2dSprite.
using UnityEngine;

/// <summary>
/// An on-screen button. Touch down raises ButtonDownEvent and plays buttonDownSound, each frame it is
/// held raises ButtonAutoFireEvent, release raises ButtonPressedEvent.
/// </summary>
public class tk2dButton : MonoBehaviour {
    public string messageName = "";
    public string messageParameter = "";
    public AudioClip buttonDownSound;

    public delegate void ButtonHandlerDelegate(tk2dButton source);
    public event ButtonHandlerDelegate ButtonDownEvent;
    public event ButtonHandlerDelegate ButtonAutoFireEvent;
    public event ButtonHandlerDelegate ButtonPressedEvent;

    private bool m_held;

    public void TouchDown() {
        m_held = true;
        if(buttonDownSound != null) {
            AudioSource.PlayClipAtPoint(buttonDownSound, transform.position);
        }
        if(ButtonDownEvent != null) {
            ButtonDownEvent(this);
        }
    }

    public void TouchUp() {
        m_held = false;
        if(ButtonPressedEvent != null) {
            ButtonPressedEvent(this);
        }
    }

    void Update() {
        if(m_held && ButtonAutoFireEvent != null) {
            ButtonAutoFireEvent(this);
        }
    }
}

/// <summary>
/// A sprite; it keeps the name of the one it shows.
/// </summary>
public class tk2dSprite : MonoBehaviour {
    public string spriteName = "";

    public void SetSprite(string name) {
        spriteName = name;
    }
}
