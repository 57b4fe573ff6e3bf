/*
 * Lays out a row of difficulty indicators and turns on as many as the difficulty's numeric value;
 * both properties apply their effect when set.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class HudDifficulty : MonoBehaviour
{
	public HudDifficultyIndicator[] indicators;
	float _spacing;
	LEVEL_DIFFICULTY _difficulty;
	public HudDifficulty()
	{
	// Default before serialized values or setters overwrite it.
	_difficulty = LEVEL_DIFFICULTY.Cake;
	}
	
	public virtual void Start()
	{
		// Reassigning through the setters applies the serialized backing values to the indicators
		// at start.
		difficulty = _difficulty;
		spacing = _spacing;
	}
	
	public virtual float spacing
	{
		get
		{
			return _spacing;
		}
		
		set
		{
			_spacing = value;
			// The total width is each indicator's width plus the gap between them; one trailing
			// gap is removed below. With two indicators 1 wide and a spacing of 0.5, the total is
			// 2.5, so the x values are -1.25 and 0.25.
			float totalWidth = 0;
			foreach (HudDifficultyIndicator indicator in indicators)
			{
				totalWidth += indicator.quad.size.x;
				totalWidth += _spacing;
			}
			totalWidth -= _spacing;
			float currentX = -totalWidth / 2;
			foreach (HudDifficultyIndicator indicator in indicators)
			{
				Vector3 localPosition = indicator.transform.localPosition;
				localPosition.x = currentX;
				indicator.transform.localPosition = localPosition;
				currentX += indicator.quad.size.x + _spacing;
			}
		}
	}
	
	public virtual LEVEL_DIFFICULTY difficulty
	{
		get
		{
			return _difficulty;
		}
		
		set
		{
			_difficulty = value;
			for (int index = 0; index < indicators.Length; index++)
			{
				// The indicators whose index is below the enum's integer value are on, so a value
				// of 2 lights indicators 0 and 1.
				if (index < (int)_difficulty)
				{
					indicators[index].on = true;
				}
				else
				{
					indicators[index].on = false;
				}
			}
		}
	}
	
	public virtual void Main()
	{
	}
}
