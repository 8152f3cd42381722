// Stand-in for the Flurry analytics service: prints each event with its parameters and keeps it.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Analytics events, printed and kept in Logged.
/// </summary>
public static class Flurry {
    public static List<KeyValuePair<string, Dictionary<string, string>>> Logged = new List<KeyValuePair<string, Dictionary<string, string>>>();

    public static void LogEventWithParameters(string eventName, Dictionary<string, string> parameters) {
        List<string> pairs = new List<string>();
        foreach(KeyValuePair<string, string> p in parameters) {
            pairs.Add(p.Key + ": " + p.Value);
        }
        Debug.Log("Flurry: " + eventName + " {" + string.Join(", ", pairs) + "}");
        Logged.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, parameters));
    }
}
