/*
 * Pause menu that hides itself with all its children on Awake, including in edit mode, and is
 * shown or hidden recursively.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class PauseMenu : MonoBehaviour
{
	public PauseMenu()
	{
	}
	
	public virtual void Awake()
	{
		Hide();
	}
	
	public virtual void Show()
	{
		gameObject.SetActiveRecursively(true);
	}
	
	public virtual void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}
	
	public virtual void Main()
	{
	}
}
