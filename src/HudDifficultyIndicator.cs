/*
 * One difficulty pip: it caches its Quad and shows on or off by shifting the texture's horizontal
 * UV offset.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class HudDifficultyIndicator : MonoBehaviour
{
	bool _on;
	Quad _quad;
	public HudDifficultyIndicator()
	{
	}
	
	public virtual void Awake()
	{
		// The quad is cached before the setter runs, since the setter reads _quad.
		_quad = (Quad)GetComponent(typeof(Quad));
		on = _on;
	}
	
	public virtual Quad quad
	{
		get
		{
			return _quad;
		}
	}
	
	public virtual bool on
	{
		get
		{
			return _on;
		}
		
		set
		{
			_on = value;
			if (_on)
			{
				Vector2 offset = _quad.uvOffset;
				offset.x = 0;
				_quad.uvOffset = offset;
			}
			else
			{
				Vector2 offset = _quad.uvOffset;
				offset.x = 0.5f;
				_quad.uvOffset = offset;
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
