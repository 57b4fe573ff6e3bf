/*
 * Fades the object's alpha to 0 over `time` seconds with iTween, then destroys it through the
 * named onComplete callback.
 */
using System;
using UnityEngine;

[Serializable]
public class PressClip : MonoBehaviour
{
    public float time;

    public PressClip()
    {
        time = 1;
    }

    #region Event Handlers
    public virtual void Start()
    {
        iTween.FadeTo(gameObject, iTween.Hash(
                "alpha", 0,
                "time", time,
                "onComplete", "Destroy"
                )
            );
    }

    public virtual void Destroy()
    {
        GameObject.Destroy(gameObject);
    }
    #endregion Event Handlers
}
