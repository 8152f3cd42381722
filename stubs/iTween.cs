// Stand-in for the iTween plug-in: ScaleTo and RotateBy as real tweens on the engine stand-in's
// frame loop. One linear curve stands for every EaseType.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A tween: a component on its target that moves one value each frame until its time has passed.
/// </summary>
public class iTween : MonoBehaviour {

    public enum EaseType {
        spring,
        easeOutBack,
        easeInOutSine
    };

    public enum LoopType {
        none,
        pingPong
    };

    private Vector3 m_from;
    private Vector3 m_to;
    private bool m_rotate;
    private float m_time;
    private float m_elapsed;
    private bool m_pingPong;
    private bool m_done;
    private string m_onComplete;
    private GameObject m_onCompleteTarget;

    /// <summary>
    /// Takes localScale to the given x, y and z; an axis not given stays.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args) {
        Vector3 from = target.transform.localScale;
        Vector3 to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), Number(args, "z", from.z));
        Launch(target, args, from, to, false);
    }

    /// <summary>
    /// Turns the object by the given x, y and z, in full turns.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args) {
        Vector3 from = target.transform.localRotation.eulerAngles;
        Vector3 by = new Vector3(Number(args, "x", 0), Number(args, "y", 0), Number(args, "z", 0));
        Launch(target, args, from, from + by * 360, true);
    }

    private static float Number(Hashtable args, string key, float fallback) {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private static void Launch(GameObject target, Hashtable args, Vector3 from, Vector3 to, bool rotate) {
        iTween tween = target.AddComponent<iTween>();
        tween.m_from = from;
        tween.m_to = to;
        tween.m_rotate = rotate;
        tween.m_time = Number(args, "time", 1);
        tween.m_elapsed = -Number(args, "delay", 0);
        tween.m_pingPong = args.ContainsKey("looptype") && (LoopType)args["looptype"] == LoopType.pingPong;
        tween.m_onComplete = args["oncomplete"] as string;
        tween.m_onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
    }

    void Update() {
        if(m_done) {
            return;
        }
        m_elapsed += Time.deltaTime;
        if(m_elapsed < 0) {
            return;
        }
        float t = Math.Min(m_elapsed / m_time, 1);
        if(m_pingPong) {
            // Forth in the even runs of time, back in the odd ones, without end.
            t = (m_elapsed / m_time) % 2;
            t = t > 1 ? 2 - t : t;
        }
        Vector3 value = m_from + (m_to - m_from) * t;
        if(m_rotate) {
            transform.localRotation = Quaternion.Euler(value.x, value.y, value.z);
        }
        else {
            transform.localScale = value;
        }
        if(!m_pingPong && t >= 1) {
            m_done = true;
            if(m_onComplete != null) {
                m_onCompleteTarget.SendMessage(m_onComplete);
            }
        }
    }
}
