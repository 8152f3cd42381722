using UnityEngine;

/// <summary>
/// The player: moved and jumped by the controls, bounced by bumpers, killed by hazards.
/// </summary>
public class PlayerController : MonoBehaviour {

    /// <summary>
    /// Distance along x for the next Update. GameControls adds to it while a direction is held.
    /// </summary>
    public float Movement;

    public float JumpSpeed = 10.0f;

    void Update() {
        transform.position += new Vector3(Movement, 0, 0);
        Movement = 0;
    }

    public void Jump() {
        Jump(Vector3.up);
    }

    /// <summary>
    /// Sent by BumperBlock with its up axis times its JumpPower.
    /// </summary>
    public void Jump(Vector3 direction) {
        rigidbody.velocity += direction * JumpSpeed;
    }

    void Die() {
        gameObject.SetActive(false);
    }
}
