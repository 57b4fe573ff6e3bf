/*
 * HUD button that moves to the next level, records the new index and reloads through the loading
 * scene with a left slide.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ForwardButton : HudButton
{
	public ForwardButton()
	{
	}
	
	public override void Start()
	{
		// On the last level, the index already equals Length - 1, so there is no next level and
		// the button starts inactive.
		if (Levels.GetInstance().currentLevelId >= Levels.GetInstance().levels.Length - 1)
		{
			isActive = false;
		}
		base.Start();
	}
	
	public override void OnClick()
	{
		if (isActive)
		{
			ClickSounds("PlayClick");
			Levels.GetInstance().currentLevelId = Levels.GetInstance().currentLevelId + 1;
			SendMessageUpwards("SlideLeft");
			LoadingScreen.loadingScreenTransition = "LoadingScreenSlideLeft";
			Application.LoadLevel("LevelLoading");
			base.OnClick();
		}
	}
}
