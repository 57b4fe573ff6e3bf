/*
 * Draws an expanding ring through DrawCircle that follows the metronome's progress through one
 * measure. Each Update turns the measure percentage into a radius via the board. The ring fades in
 * while the percentage is still negative, stays opaque, fades out near the end and destroys itself
 * once past the end. Game assigns board, metronome and measure after instantiating, so Awake
 * touches only its own components, and Start reads metronome.beatsPerMeasure once it is set.
 */
using System;
using UnityEngine;

[Serializable]
public class Pulse : MonoBehaviour
{
    public Board board;
    public Metronome metronome;
    public int measure;
    
    private float _radius;
    private DrawCircle _drawCircle;
    /// <summary>
    /// Both ring bounds are in ring units and are divided by the board's ring count in Update. The
    /// end bound is replaced in Start by the beats per measure.
    /// </summary>
    private float _startRing = -2f;
    private float _endRing = 7;
    private bool _fadingOut;
    public float measurePosition;
    

    #region Event Handlers
    public virtual void  Awake()
    {
        _drawCircle = ((DrawCircle)(GetComponent("DrawCircle")));
          
        setAlpha(0);
        _drawCircle.ForceRedraw();
        Vector3 position = gameObject.transform.position;
        // Sets z to -10 so the ring sits at a fixed depth regardless of the prefab's z.
        position.z = -10;
        gameObject.transform.position = position;
    }

    public virtual void Start()
    {
        _endRing = metronome.beatsPerMeasure;
    }

    public virtual void DoPulse()
    {}

    public virtual void SetColors(Color primary, Color secondary)
    {
        renderer.sharedMaterial.SetColor("_Color", primary);
        renderer.sharedMaterial.SetColor("_SecondColor", secondary);
    }

    public virtual void Update()
    {
        float start;
        float end;

        // Example: with 6 rings and 4 beats per measure, start is -0.333, end is 0.667 and the
        // fade-out begins at 0.5. A position of 0.6 gives alpha 0.98 - 0.1/0.5 = 0.78.
        start = _startRing / board.ringCount;
        end = _endRing / board.ringCount;
        measurePosition = metronome.GetMeasurePercent(measure);
        float fadeInPercent = (_endRing - 1) / board.ringCount;

        if(measurePosition >= start && measurePosition <= end){
            _drawCircle.radius = board.GetRadiusAtScalar(measurePosition);

            // Thickness only tracks the radius while the measure has not yet begun. After that it
            // keeps its last value.
            if(measurePosition <= 0)
                setThickness(_drawCircle.radius / board.GetRadiusAtScalar(0));
        }
        else if(measurePosition > end) {
            // Destroy is deferred, so the alpha code below still runs in this frame.
            onComplete();
        }

        if(measurePosition < start) {
            setAlpha(0);
        }
        else if(measurePosition >= start && measurePosition <= 0){
            float percent = _drawCircle.radius / board.GetRadiusAtScalar(0);
            setAlpha((Mathf.Min(percent / 0.75f, 1)));
            setThickness(percent);
        }
        else if(measurePosition <= end && measurePosition >= fadeInPercent){
            // The fade is scaled to reach 0 at position 1, not at end. With the example numbers,
            // alpha is still about 0.65 when the ring is removed.
            setAlpha(0.98f - (measurePosition - fadeInPercent) / (1 - fadeInPercent));
        }
        else{
            setAlpha(1);
        }
    }

    #endregion Event Handlers

    #region Public Methods

    public virtual void onComplete()
    {
        Destroy(gameObject);
    }

    public virtual void setAlpha(float value)
    {
        _drawCircle.alpha = value;
        // Every alpha change also pushes the current Game.gradientAmount into the shared material.
        renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
    }

    public virtual void setThickness(float value)
    {
        // Maps 0 to 1 onto 0.5 to 1, then scales by 90. An input of 0 gives thickness 45 and an
        // input of 1 gives 90.
        value = Mathf.Lerp(0.5f, 1f, value);
        _drawCircle.thickness = Mathf.Max(10, 90 * value);
    }
    #endregion Public Methods

    #region Accessors

    public virtual float radius {
        get
        {
            return _drawCircle.radius;
        }
    }
    #endregion Accessors
}
