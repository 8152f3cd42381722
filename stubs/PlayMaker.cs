// Stand-in for the PlayMaker plug-in: FSMs that keep the events they receive (the graphs that would
// react live in scenes), and their variables, with one set of global variables.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A state machine on an object: its variables and the events sent to it.
/// </summary>
public class PlayMakerFSM : MonoBehaviour {
    public FsmVariables FsmVariables = new FsmVariables();
    public List<string> receivedEvents = new List<string>();

    public void SendEvent(string eventName) {
        Debug.Log(gameObject.name + " FSM: " + eventName);
        receivedEvents.Add(eventName);
    }
}

/// <summary>
/// Named variables, each made on first use and kept.
/// </summary>
public class FsmVariables {
    public static FsmVariables GlobalVariables = new FsmVariables();

    private Dictionary<string, object> m_variables = new Dictionary<string, object>();

    public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
    public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
    public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
    public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }

    private T Get<T>(string name) where T : new() {
        object variable;
        if(!m_variables.TryGetValue(typeof(T).Name + name, out variable)) {
            variable = new T();
            m_variables[typeof(T).Name + name] = variable;
        }
        return (T)variable;
    }
}

public class FsmInt {
    public int Value;
}

public class FsmString {
    public string Value = "";
}

public class FsmBool {
    public bool Value;
}

public class FsmGameObject {
    public GameObject Value;
}
