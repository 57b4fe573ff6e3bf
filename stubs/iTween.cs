// Stand-in for the iTween tween library: only the calls this game makes, written from its callers.
// Not iTween. A tween is a component on its target: after "delay" it runs for "time" (or distance
// over "speed"), sends "onupdate" the current value or sets alpha, position or scale, then sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget" or the target. Easing is linear.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    private string _kind;
    private Hashtable _args;
    private float _startTime, _time;
    private bool _running;
    private float _from, _to;
    private Vector3 _fromVector, _toVector;
    private Renderer[] _renderers;
    private float[] _fromAlpha;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
    public static void ColorTo(GameObject target, Hashtable args) { Launch(target, "color", args); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, "fade", args); }
    public static void FadeTo(GameObject target, float alpha, float time) { Launch(target, "fade", Hash("alpha", alpha, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
    public static void MoveTo(GameObject target, Vector3 position, float time) { Launch(target, "move", Hash("position", position, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }

    /// <summary>Puts the target at position and moves it back to where it was.</summary>
    public static void MoveFrom(GameObject target, Vector3 position, float time)
    {
        Vector3 back = target.transform.position;
        target.transform.position = position;
        Launch(target, "move", Hash("position", back, "time", time));
    }

    private static void Launch(GameObject target, string kind, Hashtable args)
    {
        Hashtable keys = new Hashtable();
        foreach (DictionaryEntry e in args) keys[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tween = (iTween)target.AddComponent(typeof(iTween));
        tween._kind = kind;
        tween._args = keys;
        tween._startTime = Time.time + Number("delay", 0, keys);
    }

    private static float Number(string key, float otherwise, Hashtable args)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    /// <summary>Takes the start values when the delay is over, and the duration.</summary>
    private void Begin()
    {
        float distance = 0;
        switch (_kind)
        {
            case "value":
                _from = Number("from", 0, _args);
                _to = Number("to", 0, _args);
                distance = Math.Abs(_to - _from);
                break;
            case "color":
            case "fade":
                // Only the alpha channel is tweened, and for ColorTo it is read from "a"; iTween's
                // ColorTo also changes red, green and blue.
                _to = _kind == "color" ? Number("a", 1, _args) : _args.ContainsKey("amount") ? Number("amount", 0, _args) : Number("alpha", 0, _args);
                Component[] found = gameObject.GetComponentsInChildren(typeof(Renderer), false);
                _renderers = Array.ConvertAll(found, c => (Renderer)c);
                _fromAlpha = Array.ConvertAll(_renderers, r => r.sharedMaterial ? r.material.color.a : 0);
                break;
            case "move":
                _fromVector = transform.position;
                // Only "position" is read; iTween's MoveTo also accepts x, y, z, islocal and path
                // arguments, which this stub ignores.
                _toVector = (Vector3)_args["position"];
                distance = Vector3.Distance(_fromVector, _toVector);
                break;
            case "scale":
                _fromVector = transform.localScale;
                _toVector = (Vector3)_args["scale"];
                distance = Vector3.Distance(_fromVector, _toVector);
                break;
        }
        _time = _args.ContainsKey("time") ? Number("time", 1, _args) : _args.ContainsKey("speed") ? distance / Number("speed", 1, _args) : 1;
    }

    public virtual void Update()
    {
        if (Time.time < _startTime - 1e-4f) return;
        if (!_running)
        {
            _running = true;
            _startTime = Time.time;
            Begin();
        }
        // Progress is linear and any easetype argument is ignored, while iTween's default easing
        // is easeOutExpo.
        float t = _time <= 0 ? 1 : Mathf.Clamp01((Time.time - _startTime) / _time);
        Apply(t);
        if (t >= 1) Complete();
    }

    private void Apply(float t)
    {
        switch (_kind)
        {
            case "value":
                Send("onupdate", _from + (_to - _from) * t);
                break;
            case "color":
            case "fade":
                for (int i = 0; i < _renderers.Length; i++)
                {
                    if (!_renderers[i] || !_renderers[i].sharedMaterial) continue;
                    Color c = _renderers[i].material.color;
                    c.a = Mathf.Lerp(_fromAlpha[i], _to, t);
                    _renderers[i].material.color = c;
                }
                break;
            case "move":
                transform.position = Vector3.Lerp(_fromVector, _toVector, t);
                break;
            case "scale":
                transform.localScale = Vector3.Lerp(_fromVector, _toVector, t);
                break;
        }
    }

    private void Send(string key, object value)
    {
        if (!_args.ContainsKey(key)) return;
        GameObject target = _args[key + "target"] as GameObject;
        if (!target) target = gameObject;
        target.SendMessage((string)_args[key], value, SendMessageOptions.DontRequireReceiver);
    }

    private void Complete()
    {
        Destroy(this);
        Send("oncomplete", _args["oncompleteparams"]);
    }
}
