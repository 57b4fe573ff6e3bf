/*
 * Declares enums used across the game, and Timeable, a MonoBehaviour base whose virtual DownBeat
 * does nothing. Game derives from it, overrides DownBeat and registers itself with the metronome,
 * while Level derives from it without overriding.
 */
using System;
using UnityEngine;

#region Enums

public enum SWIPE_DIRECTION{
    LEFT,
    RIGHT
};

/// <summary>
/// Score in Game and the callout switch handle MISS, NICE and PERFECT only. CLOSE matches neither
/// switch.
/// </summary>
public enum HIT_TYPE{
    MISS,
    CLOSE,
    NICE,
    PERFECT
};

public enum MAJOR_KEY{
    A,
    ASharp,
    B,
    C,
    CSharp,
    D,
    DSharp,
    E,
    F,
    FSharp,
    G,
    GSharp
};

public enum MINOR_KEY{
    A,
    ASharp,
    B,
    C,
    CSharp,
    D,
    DSharp,
    E,
    F,
    FSharp,
    G,
    GSharp
};

public enum NOTE_OCTAVE{ 
    NOTE,
    D2,
    D3,
    D4,
    D5,
    D6,
    D7,
    D8
};

public enum NOTE_VALUE
{
    SIXTEENTH,
    EIGHTH,
    QUARTER,
    HALF,
    WHOLE
};

public enum SYNTH_WAVE
{
    SIN,
    SQUARE,
    SAW,
    TRIANGLE
};
#endregion Enums

[Serializable]
public class Timeable : MonoBehaviour
{
    public Timeable()
    {
    }

    /// <summary>
    /// The empty default lets subclasses that ignore beats skip an override.
    /// </summary>
    public virtual void DownBeat()
    {
        
    }
}
