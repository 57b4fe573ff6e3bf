/*
 * Plays menu music that survives scene loads. Start fades the volume in from 0 through an iTween
 * value tween that calls UpdateVolume each step. FadeOutAndDestroy tweens from 1 down to 0 and
 * then calls Destroy by name, removing the whole object.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuMusic : MonoBehaviour
{
    public float fadeInTime;
    public float fadeOutTime;

    public MenuMusic()
    {
        fadeInTime = 2;
        fadeOutTime = 2;
    }

    #region Event Handlers
    public virtual void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
    }

    public virtual void Start()
    {
        // Zeroing first avoids one frame at full volume before the tween's first update.
        audio.volume = 0;

        iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", fadeInTime,
                "onupdate", "UpdateVolume"
                )
            );
    }
    #endregion EventHandlers

    #region Public methods
    public virtual void FadeOutAndDestroy()
    {
        // The fade always starts from 1, so calling it during the fade-in makes the volume jump up
        // first.
        iTween.ValueTo(this.gameObject, iTween.Hash(
                "from", 1f,
                "to", 0f,
                "time", fadeOutTime,
                "onupdate", "UpdateVolume",
                "oncomplete", "Destroy"
                )
            );
    }

    public virtual void UpdateVolume(float volume)
    {
        audio.volume = volume;
    }

    public virtual void Destroy()
    {
        Destroy(this.gameObject);
    }
    #endregion Public Methods
}
