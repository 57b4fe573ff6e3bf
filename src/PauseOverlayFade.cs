/*
 * fadeIn resets the overlay to transparent black, then fades its alpha to 0.36 over 0.6 seconds.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class PauseOverlayFade : MonoBehaviour
{
	public PauseOverlayFade()
	{
	}
	
	public virtual void fadeIn()
	{
		// Resetting the colour first makes each fade start from clear.
		gameObject.renderer.material.color = new Color(0, 0, 0, 0);
		iTween.FadeTo(gameObject, new Hash { { "alpha", 0.36f }, { "time", 0.6f } });
	}
	
	public virtual void Main()
	{
	}
}
