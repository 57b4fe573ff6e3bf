/*
 * HUD button that stays inactive until an OnLevelStart message arrives, after which a click asks
 * its ancestors to show the pause menu.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class PauseButton : HudButton
{
	public PauseButton()
	{
	}
	
	/// <summary>
	/// This override replaces the base Awake without calling it.
	/// </summary>
	public override void Awake()
	{
		isActive = false;
	}
	
	public override void OnClick()
	{
		if (isActive)
		{
			SendMessageUpwards("ShowPauseMenu");
			ClickSounds("PlayClick");
		}
	}
	
	public override void OnLevelStart()
	{
		isActive = true;
	}
}
