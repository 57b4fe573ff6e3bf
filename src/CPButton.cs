/*
 * Clicking this HUD button records a tracking event, then opens an external web page.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class CPButton : HudButton
{
	public CPButton()
	{
	}
	
	public override void OnClick()
	{
		Tracking.Link("GalvaLin");
		Application.OpenURL("http://www.galvalin.example");
	}
}
