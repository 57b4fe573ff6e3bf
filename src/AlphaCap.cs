/*
 * Each time the object renders, reads the material's _Color, clamps its alpha to
 * alphaMin..alphaMax and writes the colour back.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class AlphaCap : MonoBehaviour
{
    public float alphaMin;
    
    public float alphaMax;
    
    public AlphaCap()
    {
    }
    
    public virtual void OnRenderObject()
    {
        _checkAlpha();
    }
    
    private void _checkAlpha()
    {
        Color color = renderer.material.GetColor("_Color");
        // Example: alpha 0.9 with a range of 0.2 to 0.6 becomes 0.6.
        color.a = Mathf.Clamp(color.a, alphaMin, alphaMax);
        renderer.material.SetColor("_Color", color);
    }
}
