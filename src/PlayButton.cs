/*
 * An active Play button asks its ancestors to hide the pause menu, then plays a click sound.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class PlayButton : HudButton
{
	public PlayButton()
	{
	}
	
	public override void OnClick()
	{
		if (isActive)
		{
			SendMessageUpwards("HidePauseMenu");
			ClickSounds("PlayClick");
			base.OnClick();
		}
	}
}
