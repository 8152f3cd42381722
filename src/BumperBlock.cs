/*
 * Launches a player that collides with it: it plays a sound at the block, clears the player's
 * velocity, sends a Jump message along the block's up vector scaled by JumpPower, and springs the
 * mechanism's Y scale up to 1. When that tween completes it starts the return tween, which waits
 * 0.5 s and scales Y back to 0. Only when the return tween completes is the block armed again, so
 * a bounce locks it for about 1.5 s.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Special block that makes the player jump higher when they land on it.
/// </summary>
public class BumperBlock : MonoBehaviour {

    public AudioClip m_boingAudio;

    [SerializeField]
    private GameObject m_mechanism;
    /// <summary>
    /// Set on a player hit and cleared only in OnDeactivationCompleted; while it is true,
    /// OnCollisionEnter returns at once.
    /// </summary>
    private bool activated;

    private Hashtable m_itweenActivateHT;
    private Hashtable m_itweenDeactivateHT;

    public float JumpPower = 1.1f;

    void Awake() {
        m_itweenActivateHT = new Hashtable();
        m_itweenActivateHT.Add("time", 0.5f);
        m_itweenActivateHT.Add("y", 1);
        m_itweenActivateHT.Add("easetype", iTween.EaseType.spring);
        // iTween invokes the named method on oncompletetarget, so OnActivationCompleted must keep
        // this exact name on this GameObject.
        m_itweenActivateHT.Add("oncomplete", "OnActivationCompleted");
        m_itweenActivateHT.Add("oncompletetarget", gameObject);

        m_itweenDeactivateHT = new Hashtable();
        m_itweenDeactivateHT.Add("time", 0.5f);
        m_itweenDeactivateHT.Add("y", 0);
        m_itweenDeactivateHT.Add("easetype", iTween.EaseType.easeOutBack);
        m_itweenDeactivateHT.Add("oncomplete", "OnDeactivationCompleted");
        m_itweenDeactivateHT.Add("oncompletetarget", gameObject);
        m_itweenDeactivateHT.Add("delay", 0.5f);
    }

    void OnCollisionEnter(Collision c) {
        if(activated) {
            return;
        }

        if (c.collider.tag.Equals("Player")) {
            activated = true;
            AudioSource.PlayClipAtPoint(m_boingAudio, transform.position);
            // Clears the player's velocity before the Jump message; with JumpPower 1.1 on an
            // upright block, the message carries (0, 1.1, 0).
            c.rigidbody.velocity = Vector3.zero;
            c.gameObject.SendMessage("Jump", transform.up * JumpPower);
            iTween.ScaleTo(m_mechanism, m_itweenActivateHT);
        }
    }

    void OnActivationCompleted() {
        iTween.ScaleTo(m_mechanism, m_itweenDeactivateHT);
    }

    void OnDeactivationCompleted() {
        activated = false;
    }
}
