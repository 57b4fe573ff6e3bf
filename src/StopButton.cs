/*
 * An active Stop button plays its own sound, sends level-complete and fade-out messages upward,
 * and loads the level select scene directly.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class StopButton : HudButton
{
	public StopButton()
	{
	}
	
	public override void OnClick()
	{
		if (isActive)
		{
			ClickSounds("StopClick");
			SendMessageUpwards("SendLevelComplete", null, SendMessageOptions.DontRequireReceiver);
			SendMessageUpwards("FadeOut", null, SendMessageOptions.DontRequireReceiver);
			Application.LoadLevel("LevelSelect");
			base.OnClick();
		}
	}
}
