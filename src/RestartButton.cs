/*
 * An active Restart button fades out its ancestors, reloads the loading scene without changing the
 * level index, and then runs the base click.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class RestartButton : HudButton
{
	public RestartButton()
	{
	}
	
	public override void OnClick()
	{
		if (isActive)
		{
			ClickSounds("PlayClick");
			// DontRequireReceiver lets the click go ahead even if no ancestor handles FadeOut.
			SendMessageUpwards("FadeOut", null, SendMessageOptions.DontRequireReceiver);
			Application.LoadLevel("LevelLoading");
			base.OnClick();
		}
	}
}
