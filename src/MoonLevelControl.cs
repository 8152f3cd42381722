using UnityEngine;

/// <summary>
/// Controls the Moon level behaviour.
/// The moon block opens the way only at 1am (device time).
/// </summary>
public class MoonLevelControl : MonoBehaviour {

    public GameObject MoonBlock;
    public GameObject MoonTutorial;

    void Start() {
        // Hour 1 covers 01:00 to 01:59 device time. It is checked only on Start, so a level loaded
        // at 00:59 stays closed.
        if(System.DateTime.Now.Hour == 1) {
            OpenDoor();
        }
        else {
            MoonTutorial.SetActive(true);
        }
    }

    void OpenDoor() {
        MoonBlock.SetActive(false);
        if(GameCenter.Initialized) {
            GameCenter.Instance.ReportAchievementProgress("DARK_KNIGHT", 100);
        }
    }
}
