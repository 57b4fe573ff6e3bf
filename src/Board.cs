/*
 * Builds and controls a set of concentric DrawCircle rings whose radii are spread between
 * minRadius and maxRadius by a curve that mixes linear and cosine growth. Awake keeps one
 * instance, finds or creates the container object and draws the rings from the ring prefab.
 * Changing ringCount destroys the children and rebuilds the rings. DoIntro fades every ring's
 * alpha from 0 to 1 and sends StartLevel upwards. Pause and Resume freeze or restore the playing
 * animation states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[ExecuteInEditMode()]
public class Board : MonoBehaviour
{
    /// <summary>
    /// The one Board kept by Awake; any later Board destroys its own GameObject.
    /// </summary>
    [NonSerialized()]
    private static Board _instance;
    
    public AnimationClip introAnimation;
    
    /// <summary>
    /// Radius of the innermost ring and the radius the curve reaches at its end; the defaults are
    /// 140 and 950.
    /// </summary>
    public float minRadius;
    
    public float maxRadius;
    
    /// <summary>
    /// True only while DoIntro runs its fade; Awake clears it.
    /// </summary>
    public bool liveUpdate;
    
    public GameObject TrailPrefab;
    
    /// <summary>
    /// Serialized so the count set in the editor is kept; the default is 6.
    /// </summary>
    [SerializeField()]
    private int _ringCount;
    
    [SerializeField()]
    private GameObject _container;
    
    [SerializeField()]
    private GameObject _ringObject;
    
    /// <summary>
    /// Serialized; _draw reuses any entry still present and only instantiates where an entry is
    /// missing.
    /// </summary>
    [SerializeField()]
    private DrawCircle[] _rings;
    
    /// <summary>
    /// Seconds that have passed in DoIntro's fade.
    /// </summary>
    private float _fadeTime;
    
    /// <summary>
    /// Last alpha pushed to every ring.
    /// </summary>
    private float _alpha;
    
    public Board()
    {
        minRadius = 140;
        maxRadius = 950;
        _ringCount = 6;
        _alpha = 1f;
    }
    
    [NonSerialized()]
    public static string BOARD_OBJECT_NAME = "Board";
    
    public virtual void Awake()
    {
        liveUpdate = false;
        // The first Board to wake becomes the instance; a second one destroys its own GameObject
        // and skips all setup.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            if (_instance == this)
            {
                return;
            }
            else
            {
                Debug.LogWarning("Destroying Extra Board");
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
        }
        // Rings are parented to the object named Board, which is found by name or created empty.
        _container = GameObject.Find(BOARD_OBJECT_NAME);
        if (_container == null)
        {
            _container = new GameObject(BOARD_OBJECT_NAME);
        }
        // Unity's bool test is false for a missing or destroyed prefab, so the rings are built
        // only when a live prefab is set.
        if (ringObject)
        {
            _draw();
        }
    }
    
    public virtual void Start()
    {
    }
    
    /// <summary>
    /// With a level, the fade lasts one measure of the metronome. On a four-ring board it lasts two
    /// measures, and StartLevel is sent halfway through instead of at once. For example, 1.5 s per
    /// measure with four rings fades over 3 s and starts the level at 1.5 s. Without a level the
    /// fade takes 2 s.
    /// </summary>
    public virtual IEnumerator DoIntro()
    {
        liveUpdate = true;
        _fadeTime = 0;
        // Alpha is set to zero before the rings are shown, so they do not appear at full strength
        // first.
        alpha = 0;
        ForceRedraw();
        ShowRings();
        float fadeInSeconds = default(float);
        bool delayStart = false;
        if (Level.instance)
        {
            fadeInSeconds = Level.instance.metronome.secondsPerMeasure;
            if (_ringCount == 4)
            {
                fadeInSeconds *= 2;
                delayStart = true;
            }
        }
        else
        {
            fadeInSeconds = 2f;
        }
        if (!delayStart)
        {
            // DontRequireReceiver stops this from raising an error when no parent handles
            // StartLevel.
            SendMessageUpwards("StartLevel", null, SendMessageOptions.DontRequireReceiver);
        }
        while (_fadeTime < fadeInSeconds)
        {
            _fadeTime += Time.deltaTime;
            alpha = _fadeTime / fadeInSeconds;
            // Sent only once, because delayStart is cleared after the message.
            if (delayStart && _fadeTime >= fadeInSeconds / 2)
            {
                SendMessageUpwards("StartLevel", null, SendMessageOptions.DontRequireReceiver);
                delayStart = false;
            }
            yield return null;
        }
        // The last step can push alpha past 1, so it is set to exactly 1.
        alpha = 1f;
        liveUpdate = false;
    }
    
    /// <summary>
    /// Speed 0 freezes each state where it stands; Resume sets speed 1 so the states carry on from
    /// there.
    /// </summary>
    public virtual void Pause()
    {
        if (animation && animation.isPlaying)
        {
            foreach (AnimationState state in animation)
            {
                state.speed = 0;
            }
        }
    }
    
    public virtual void Resume()
    {
        if (animation && animation.isPlaying)
        {
            foreach (AnimationState state in animation)
            {
                state.speed = 1f;
            }
        }
    }
    
    /// <summary>
    /// Acts on the renderer of each direct child of this transform; the objects and the rings array
    /// stay in place.
    /// </summary>
    public virtual void HideRings()
    {
        foreach (Transform ring in transform)
        {
            ring.renderer.enabled = false;
        }
    }
    
    public virtual void ShowRings()
    {
        foreach (Transform ring in transform)
        {
            ring.renderer.enabled = true;
        }
    }
    
    public virtual void Update()
    {
    }
    
    /// <summary>
    /// Ring i uses curve index i * 4. With 6 rings, the indexes 0 to 20 span the curve's full
    /// length of 4 * (6 - 1) = 20, so the last ring gets maxRadius.
    /// </summary>
    private void _draw()
    {
        // The array is only created when it is null; the ringCount setter nulls it first, so a new
        // count gets a new array.
        if (_rings == null)
        {
            _rings = new DrawCircle[ringCount];
        }
        for (int i = 0; i < ringCount; i++)
        {
            DrawCircle dc = _rings[i];
            // Unity's bool test also treats destroyed components as missing, so those entries are
            // rebuilt too.
            if (!dc)
            {
                GameObject r = (GameObject)UnityEngine.Object.Instantiate(ringObject, ringObject.transform.position, ringObject.transform.rotation);
                r.transform.parent = _container.transform;
                dc = (DrawCircle)r.GetComponent("DrawCircle");
            }
            float localRadius = GetRadiusAtIndex(i * 4);
            dc.uniqueMaterial = false;
            dc.radius = localRadius;
            _rings[i] = dc;
        }
    }
    
    public virtual void ForceRedraw()
    {
        foreach (DrawCircle ring in rings)
        {
            ring.ForceRedraw();
        }
    }
    
    public virtual DrawCircle GetDrawCircleAtIndex(int i)
    {
        return _rings[i];
    }
    
    /// <summary>
    /// Index 0 gives minRadius and 4 * (ringCount - 1) gives maxRadius; indexes between two
    /// multiples of 4 give radii between those rings.
    /// </summary>
    public virtual float GetRadiusAtIndex(int i)
    {
        return _ease(i, minRadius, maxRadius - minRadius, 4 * (ringCount - 1));
    }
    
    /// <summary>
    /// s = 0 gives minRadius and s = 1 - 1/ringCount gives maxRadius; with 6 rings, s = 5/6 reaches
    /// 950.
    /// </summary>
    public virtual float GetRadiusAtScalar(float s)
    {
        float maxScalar = 1f - 1f / ringCount;
        return _ease(s, minRadius, maxRadius - minRadius, maxScalar);
    }
    
    /// <summary>
    /// Mixes 75% linear growth with 25% of a cosine term, c - c·cos, that grows slowly at first,
    /// over t from 0 to d, offset by b. Example with b 140, c 810, d 20 and t 10: the linear part
    /// is 405 and the cosine part is about 237.2, giving 0.75·405 + 0.25·237.2 + 140 ≈ 503.1.
    /// </summary>
    private float _ease(float t, float b, float c, float d)
    {
        float easeOut = ((-c) * Mathf.Cos(t / d * (Mathf.PI / 2)) + c);
        float easeIn = (c * t) / d;
        float mixEase = 0.75f;
        float mixAnti = 1 - mixEase;
        return mixEase * easeIn + mixAnti * easeOut + b;
    }
    
    public virtual GameObject ringObject
    {
        get
        {
            return _ringObject;
        }
        set
        {
            // An unchanged value is ignored. A new live prefab calls ForceRedraw on the rings that
            // already exist; it does not rebuild them from the new prefab.
            if (_ringObject == value)
            {
                return;
            }
            _ringObject = value;
            if (_ringObject)
            {
                ForceRedraw();
            }
        }
    }
    
    public virtual int ringCount
    {
        get
        {
            return _ringCount;
        }
        set
        {
            // A new count destroys every child at once (DestroyImmediate also works in edit mode),
            // drops the array and rebuilds all the rings.
            if (_ringCount == value)
            {
                return;
            }
            // This always takes child 0, because each destroy shifts the remaining children down.
            while (transform.childCount > 0)
            {
                Transform childRing = transform.GetChild(0);
                DestroyImmediate(childRing.gameObject);
            }
            _ringCount = value;
            _rings = null;
            _draw();
        }
    }
    
    public virtual float alpha
    {
        get
        {
            return _alpha;
        }
        set
        {
            // Pushes the value to each ring in the array, so the rings must already be built.
            _alpha = value;
            foreach (DrawCircle ring in rings)
            {
                ring.alpha = value;
            }
        }
    }
    
    public virtual DrawCircle[] rings
    {
        get
        {
            return _rings;
        }
    }
    
    /// <summary>
    /// Returns the cached Board. When none is cached or it was destroyed, it looks for the Board
    /// component on /Game/Board, and it stays null if that object is absent.
    /// </summary>
    public static Board GetInstance()
    {
        if (!_instance)
        {
            GameObject b = GameObject.Find("/Game/Board");
            if (b)
            {
                _instance = (Board)b.GetComponent("Board");
            }
        }
        return _instance;
    }
}
