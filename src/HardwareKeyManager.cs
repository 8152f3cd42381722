using UnityEngine;

/// <summary>
/// Reports the device's hardware keys: Android's back key arrives as Escape.
/// </summary>
public class HardwareKeyManager : MonoBehaviour {

    public delegate void KeyPressed(KeyCode key);
    public static event KeyPressed onKeyPressed;

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape) && null != onKeyPressed) {
            onKeyPressed(KeyCode.Escape);
        }
    }
}
