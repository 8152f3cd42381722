using UnityEngine;

/// <summary>
/// In-game HUD. Its pause and resume buttons tell the listeners that the game is paused or resumed.
/// </summary>
public class GameHUD : MonoBehaviour {

    public delegate void GamePaused(bool paused);
    public static event GamePaused onGamePaused;

    public void Pause(bool paused) {
        if(null != onGamePaused) {
            onGamePaused(paused);
        }
    }
}
