/*
 * End-of-level HUD that survives scene loads so it can animate out while the next scene loads.
 * Buttons send it SlideLeft or SlideRight, which move one part and fade the other, and FadeOut
 * fades it whole. Each path destroys the HUD when its tween ends.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class LevelEndHud : MonoBehaviour
{
	public GameObject topBottom;
	public GameObject leftRight;
	public GameObject levelEndItem;
	public float slideTime;
	public LevelEndHud()
	{
	// Duration in seconds shared by every slide and fade.
	slideTime = 2;
	}
	
	public virtual void Awake()
	{
		// Without this, loading the next scene would destroy the HUD before its slide plays.
		DontDestroyOnLoad(gameObject);
	}
	
	public virtual void SlideLeft()
	{
		Slide(new Vector3(-1, 0, 0));
		Fade();
	}
	
	public virtual void SlideRight()
	{
		Slide(new Vector3(1, 0, 0));
		Fade();
	}
		
	public virtual void FadeOut()
	{
		iTween.FadeTo(gameObject, new Hash { { "alpha", 0 }, { "time", slideTime }, { "oncomplete", "CleanUp" } });
	}
	
	public virtual void Slide(Vector3 position)
	{
		// The move is linear, and because the completion target is this object, CleanUp destroys
		// the whole HUD rather than only leftRight.
		iTween.MoveTo(leftRight, new Hash { { "position", position }, { "time", slideTime }, { "easetype", iTween.EaseType.linear }, { "oncomplete", "CleanUp" }, { "oncompletetarget", gameObject } });
	}
	
	public virtual void Fade()
	{
		iTween.FadeTo(topBottom, 0, slideTime);
	}
	
	public virtual void CleanUp()
	{
		Destroy(gameObject);
	}
	
	public virtual void Main()
	{
	}
}
