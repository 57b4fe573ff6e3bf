/*
 * HUD button that moves to the previous level, reverse of ForwardButton: it lowers the level
 * index, slides right and reloads through the loading scene.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ReverseButton : HudButton
{
	public ReverseButton()
	{
	}
	
	public override void Start()
	{
		// Level 0 has no previous level, so the button starts inactive there.
		if (Levels.GetInstance().currentLevelId == 0)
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
			Levels.GetInstance().currentLevelId = Levels.GetInstance().currentLevelId - 1;
			SendMessageUpwards("SlideRight");
			LoadingScreen.loadingScreenTransition = "LoadingScreenSlideRight";
			Application.LoadLevel("LevelLoading");
			base.OnClick();
		}
	}
}
