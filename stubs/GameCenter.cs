// Stand-in for the Game Center service: a local player who signs in through the engine's part, and
// the achievements' progress, printed and kept.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game Center: Initialized once the local player is signed in; achievements' progress in Achievements.
/// </summary>
public class GameCenter {
    public static bool Initialized;
    public static GameCenter Instance = new GameCenter();

    public Dictionary<string, float> Achievements = new Dictionary<string, float>();

    public void ReportAchievementProgress(string id, float percent) {
        Debug.Log("Game Center: " + id + " " + percent + "%");
        Achievements[id] = percent;
    }
}
