/*
 * Drives an analog clock from the device's local time. Start sets both arms, begins a looping
 * pendulum swing and launches a coroutine that repeats the arm math every second. While the clock
 * is enabled, it pauses or resumes its AudioSource whenever GameHUD raises onGamePaused.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Main menu clock - follows system time.
/// </summary>
public class Clock : MonoBehaviour {

    [SerializeField]
    private Transform m_hoursArm;

    [SerializeField]
    private Transform m_minutesArm;

    [SerializeField]
    private GameObject m_pendulum;

	// Use this for initialization
	void Start () {
        // Folding hours into 0 to 11 gives 13:00 and 1:00 the same angle.
        int hours = (System.DateTime.Now.Hour) % 12;
        int minutes = System.DateTime.Now.Minute;

        // Set clock at device's time on initialization
        m_hoursArm.localRotation = Quaternion.Euler(0, 0, (-hours * (360.0f / 12)) + (-minutes * (30.0f / 60)));
        m_minutesArm.localRotation = Quaternion.Euler(0, 0, -minutes * (360.0f / 60));

        Hashtable ht = new Hashtable();
        ht.Add("z", 0.16f);
        ht.Add("time", 1);
        ht.Add("easetype", iTween.EaseType.easeInOutSine);
        ht.Add("looptype", iTween.LoopType.pingPong);

        // iTween's RotateBy amounts are fractions of a full turn, so the pendulum swings 0.16 turn
        // (about 57.6 degrees) and back, one second each way.
        iTween.RotateBy(m_pendulum, ht);


        StartCoroutine(UpdateClock());
	}

    private IEnumerator UpdateClock() {
        while(true) {
            int hours = (System.DateTime.Now.Hour) % 12;
            int minutes = System.DateTime.Now.Minute;
            
            // Negative Z turns clockwise. Each hour is 30 degrees and each minute adds 0.5
            // degrees, so 3:30 gives -(90 + 15) = -105 for the hour arm and -180 for the minute
            // arm.
            m_hoursArm.localRotation = Quaternion.Euler(0, 0, (-hours * (360.0f / 12)) + (-minutes * (30.0f / 60)));
            m_minutesArm.localRotation = Quaternion.Euler(0, 0, -minutes * (360.0f / 60));

            // The loop has no exit and runs until Unity stops the coroutine.
            yield return new WaitForSeconds(1.0f);
        }
    }

    void OnEnable() {
        GameHUD.onGamePaused += HandleGameHUDonGamePaused;
    }

    void OnDisable() {
        GameHUD.onGamePaused -= HandleGameHUDonGamePaused;
    }

    void HandleGameHUDonGamePaused(bool paused) {
        if(paused) {
            audio.Pause();
        }
        else {
            audio.Play();
        }
    }
}
