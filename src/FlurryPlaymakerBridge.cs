using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wraps all the Flurry Calls so they are easier to call from Playmaker.
/// </summary>
public class FlurryPlaymakerBridge {

    /// <summary>
    /// Flurry Event types.
    /// </summary>
    public enum FlurryEvent {
        PlayerDeath,
        LevelStarted,
        LevelRestarted,
        LevelComplete,
        CrownCollected
    };

    /// <summary>
    /// Logs the event.
    /// </summary>
    /// <param name="type">Type.</param>
    public static void LogEvent(FlurryEvent type) {

        // A FlurryEvent value with no case here logs nothing, so a new event type needs its own
        // case as well as its own method.
        switch(type) {
            case FlurryEvent.PlayerDeath:
            PlayerDeath();
            break;
            case FlurryEvent.LevelStarted:
            LevelStarted();
            break;
            case FlurryEvent.LevelRestarted:
            LevelRestarted();
            break;
            case FlurryEvent.LevelComplete:
            LevelComplete();
            break;
            case FlurryEvent.CrownCollected:
            CrownCollected();
            break;
        }
    }

    /// <summary>
    /// Flurry Event PlayerDeath
    /// </summary>
    public static void PlayerDeath() {
        // Every event reads the level name from the Playmaker global "CurrentLevel", so all
        // reports for a level carry the same Level value.
        string level = Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", level); //{Level: X}

        Flurry.LogEventWithParameters("PlayerDeath", parameters);
    }

    /// <summary>
    /// Flurry Event LevelStarted
    /// </summary>
    public static void LevelStarted() {

        string level = Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", level); //{Level: X}

        Flurry.LogEventWithParameters("LevelStarted", parameters);
    }

    /// <summary>
    /// Flurry Event LevelRestarted
    /// </summary>
    public static void LevelRestarted() {
        string level = Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", level); //{Level: X}

        Flurry.LogEventWithParameters("LevelRestarted", parameters);
    }

    /// <summary>
    /// Flurry Event LevelComplete.
    /// Reports LevelComplete event and LevelCompleteFirstTime event if it is the first time
    /// the level is completed.
    /// </summary>
    public static void LevelComplete() {
        string level = Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value;
        // This has to be read before anything stores "<level>_Complete" as true. A level with no
        // stored flag counts as first time. If the flag is already set when this runs,
        // LevelCompleteFirstTime is never sent.
        bool isFirstTime = !DataLoader.Instance.GetBool(level + "_Complete", false);
        // Flurry parameters are string pairs, so the DoneMoves int is sent as text. For example,
        // 12 becomes "12".
        string moves = Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value.ToString();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", level); //{Level: X}
        parameters.Add("Moves", moves); //{Moves: 12}

        Flurry.LogEventWithParameters("LevelComplete", parameters);

        if(isFirstTime) {
            // The first-time event reuses the same dictionary, so it carries the same Level and
            // Moves values as LevelComplete.
            Flurry.LogEventWithParameters("LevelCompleteFirstTime", parameters);
        }
    }
    
    /// <summary>
    /// Flurry Event CrownCollected
    /// </summary>
    public static void CrownCollected() {
        string level = Playmaker2ScriptGlobals.GlobalVariables.GetFsmString("CurrentLevel").Value;
        string moves = Playmaker2ScriptGlobals.GlobalVariables.GetFsmInt("DoneMoves").Value.ToString();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Level", level); //{Level: X}
        parameters.Add("Moves", moves); //{Moves: 12}

        Flurry.LogEventWithParameters("CrownCollected", parameters);
    }
}
