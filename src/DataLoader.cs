using UnityEngine;

/// <summary>
/// Saved game data: ints, and bools as 1 and 0, in the PlayerPrefs.
/// </summary>
public class DataLoader : MonoBehaviour {

    /// <summary>
    /// Null until the loader's Awake.
    /// </summary>
    public static DataLoader Instance { get; private set; }

    void Awake() {
        Instance = this;
    }

    public int GetInt(string key, int defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void SetInt(string key, int value) {
        PlayerPrefs.SetInt(key, value);
    }

    public bool GetBool(string key, bool defaultValue) {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public void SetBool(string key, bool value) {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
