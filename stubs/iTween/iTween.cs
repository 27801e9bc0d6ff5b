// Stand-in for the third-party tween script iTween, with the members 147 calls (RotateTo with a Hashtable of
// "rotation", "time" and "easetype"; Stop; EaseType), written from those calls: RotateTo adds a tween component to
// the object that turns its local euler angles to the target over the time with the ease; Stop ends every tween, or
// those of one object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutElastic,
    }

    private static readonly List<iTween> running = new List<iTween>();

    private Vector3 from, to;
    private float duration, elapsed;
    private EaseType ease;

    public static void RotateTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.localEulerAngles;
        tween.to = args.ContainsKey("rotation") ? (Vector3)args["rotation"] : tween.from;
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
        running.Add(tween);
    }

    /// <summary>Ends every running tween where it is.</summary>
    public static void Stop()
    {
        foreach (var tween in running.ToArray()) if (tween != null) Destroy(tween);
        running.Clear();
    }

    /// <summary>Ends the tweens running on that object where they are.</summary>
    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) { running.Remove(tween); Destroy(tween); }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        float k = ease == EaseType.easeOutElastic ? OutElastic(t) : t;
        transform.localEulerAngles = new Vector3(
            Mathf.LerpUnclamped(from.x, from.x + Mathf.DeltaAngle(from.x, to.x), k),
            Mathf.LerpUnclamped(from.y, from.y + Mathf.DeltaAngle(from.y, to.y), k),
            Mathf.LerpUnclamped(from.z, from.z + Mathf.DeltaAngle(from.z, to.z), k));
        if (t >= 1f)
        {
            running.Remove(this);
            Destroy(this);
        }
    }

    private static float OutElastic(float t)
    {
        if (t <= 0f || t >= 1f) return t;
        const float p = 0.3f;
        return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - p / 4f) * (2f * Mathf.PI) / p) + 1f;
    }
}
