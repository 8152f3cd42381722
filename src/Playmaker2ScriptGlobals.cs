using UnityEngine;

/// <summary>
/// Playmaker's global variables, and the managers' FSMs held in the global GameObjects of their names.
/// </summary>
public static class Playmaker2ScriptGlobals {

    public static FsmVariables GlobalVariables {
        get { return FsmVariables.GlobalVariables; }
    }

    public static PlayMakerFSM GameManager { get { return GlobalFsm("GameManager"); } }
    public static PlayMakerFSM MenuManager { get { return GlobalFsm("MenuManager"); } }
    public static PlayMakerFSM MusicManager { get { return GlobalFsm("MusicManager"); } }
    public static PlayMakerFSM ActiveColorableBlock { get { return GlobalFsm("ActiveColorableBlock"); } }

    /// <summary>
    /// The FSM of the object in the global of that name; null when the global holds none.
    /// </summary>
    private static PlayMakerFSM GlobalFsm(string name) {
        GameObject holder = GlobalVariables.GetFsmGameObject(name).Value;
        if(holder == null) {
            return null;
        }
        return holder.GetComponent<PlayMakerFSM>();
    }
}
