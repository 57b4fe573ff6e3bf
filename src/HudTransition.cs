/*
 * An empty behaviour: its Awake and Main do nothing.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class HudTransition : MonoBehaviour
{
	public HudTransition()
	{
	}
	
	public virtual void Awake()
	{
	}
	
	public virtual void Main()
	{
	}
}
