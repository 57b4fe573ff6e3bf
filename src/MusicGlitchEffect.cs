/*
 * Briefly drops the audio pitch, then uses iTween to ease it back to 1 over time seconds through
 * SetPitch, and destroys only this component when done.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class MusicGlitchEffect : UnityEngine.MonoBehaviour {
	public float time = 0.25f;
	public float pitch = 0.96f;
	
	public virtual void Glitch() {
		audio.pitch = pitch;
		iTween.ValueTo(gameObject, new Hashtable {{"from", audio.pitch}, {"to", 1f}, {"time", time}, {"onupdate", "SetPitch"}, {"oncomplete", "Remove"}});
	}
	
	public virtual void SetPitch(float value) {
		audio.pitch = value;
	}
	
	public virtual void Remove() {
		Destroy(this);
	}
}
