/*
 * Shows an artist name as lowercase text and fades the text's material from white to dark gray,
 * starting two seconds after Start and lasting two more seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class ArtistName : MonoBehaviour
{
    private TextMesh _textMesh;
    
    private Material _material;
    
    private Color _gray;
    
    public ArtistName()
    {
        _gray = new Color(0.336f, 0.336f, 0.336f);
    }
    
    public virtual void Awake()
    {
        _textMesh = (TextMesh)GetComponent(typeof(TextMesh));
        _textMesh.text = string.Empty;
        // sharedMaterial is the material asset itself, so the colour changes below reach every
        // renderer that uses it.
        _material = renderer.sharedMaterial;
    }
    
    public virtual void Start()
    {
        _material.color = Color.white;
        StartCoroutine_Auto(FadeOut());
    }
    
    public virtual IEnumerator FadeOut()
    {
        yield return new WaitForSeconds(2);
        float t = 2;
        while (t > 0)
        {
            // (2 - t) / 2 runs from 0 to 1 as t counts down; for example, t = 0.5 is 0.75 of the
            // way to gray.
            _material.color = Color.Lerp(Color.white, _gray, (2 - t) / 2);
            t -= Time.deltaTime;
            yield return null;
        }
        // The loop stops once t is at or below zero, and its last step used a t above zero, so the
        // exact gray is set here.
        _material.color = _gray;
    }
    
    public virtual void SetArtistName(string name)
    {
        _textMesh.text = name.ToLower();
    }
}
