/*
 * Turns a GUITexture into a clickable button by laying an invisible GUI.Button over its pixel
 * rect. A click while active runs OnClick, which deactivates every HudButton in the scene. The
 * texture is grey at alpha 0.5 when active and 0.1 when inactive.
 */
using UnityEngine;
using System;


[Serializable]
public class HudButton : MonoBehaviour
{
	[NonSerialized]
	private static GUIStyle	_buttonStyle			= new GUIStyle();
	public Texture2D 		onState;
	private bool 			_active 				= true;
	public bool 			changeAlphaOnPress 		= true;
	private GUITexture 		_texture;


	public virtual void Awake()
	{
		_texture		= (GUITexture) gameObject.GetComponent(typeof(GUITexture));
		_draw ();
	}
	

	public virtual void Start ()
	{
		// Once this is cleared, later isActive changes no longer retint the texture.
		changeAlphaOnPress = false;
	}
	
	public virtual void OnGUI ()
	{
		Rect			rect			= guiTexture.pixelInset;
		
		// pixelInset counts y up from the bottom of the screen, while GUI rects count down from
		// the top. On a screen 480 pixels high, an inset at y 20 with height 60 becomes rect.y
		// 400.
		rect.y							= Screen.height - rect.y - rect.height;

		if (GUI.Button (rect, string.Empty, _buttonStyle) && isActive)
		{
			 OnClick ();
		}
	}
	

	public virtual void ClickSounds(string sound)
	{
		SfxManager.instance.PlaySound(sound);
	}

	public virtual void OnClick()
	{
		if (isActive)
		{
			// disable all buttons
			HudButton[]		buttons		= (HudButton[]) FindObjectsOfType(typeof(HudButton));
			
			foreach (HudButton b in buttons)
			{
				b.DisableButton();
			}
		}
	}
	
	
	public virtual void OnLevelStart()
	{
	}
	
	
	public virtual void DisableButton()
	{
		isActive						= false;
	}

	
	public virtual bool isActive
	{
		get
		{
			return _active;
		}
		
		set
		{
			if (value != _active)
			{
				_active = value;
				
				if (changeAlphaOnPress)
				{
					_draw ();
				}
			}
		}
	}

	
	private void _draw()
	{
		if (_texture)
		{
			Color		newColor		= new Color (0.5f, 0.5f, 0.5f, 0.1f);

			if (isActive)
			{
				newColor				= new Color (0.5f, 0.5f, 0.5f, 0.5f);

			}

			_texture.color = newColor;
		}
	}
}
