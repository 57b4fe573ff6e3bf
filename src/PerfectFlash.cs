/*
 * Shows a brief flash. Flash turns the renderer on with fully transparent white, then iTween
 * chains FadeIn, FadeOut and DisableFlash through oncomplete callbacks, so the renderer ends up
 * hidden again.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class PerfectFlash : MonoBehaviour
{
    public PerfectFlash()
    {
    }
    
    public virtual void Awake()
    {
        // Stays hidden until Flash is called.
        renderer.enabled = false;
    }
    
    public virtual void Flash()
    {
        renderer.enabled = true;
        gameObject.renderer.material.SetColor("_Color", new Color(1, 1, 1, 0));
        this.FadeIn();
    }
    
    public virtual void FadeIn()
    {
        // Jumps almost at once (0.001 s) to 0.1; FadeOut then takes 0.05 s to return to 0.
        iTween.FadeTo(gameObject, new Hashtable
                {
                    { "amount", 0.1f },
                    { "time", 0.001f },
                    { "oncomplete", "FadeOut" }
                });
    }
    
    public virtual void FadeOut()
    {
        iTween.FadeTo(gameObject, new Hashtable
                {
                    { "alpha", 0f },
                    { "time", 0.05f },
                    { "oncomplete", "DisableFlash" }
                });
    }
    
    public virtual void DisableFlash()
    {
        renderer.enabled = false;
    }
}
