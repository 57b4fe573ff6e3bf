/*
 * Shows level progress: it colours a bar with the current level's two colours, then covers part of
 * it with a mask quad whose width and x position follow a percentage.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class ProgressItem : MonoBehaviour
{
	GameObject bar;
	GameObject mask;
	Quad barQuad;
	Quad maskQuad;
	
	public ProgressItem()
	{
	}
	
	public virtual void Start()
	{
		Level currentLevel = Level.instance;
		bar = GameObject.Find("Color");
		barQuad = (Quad)bar.GetComponent(typeof(Quad));
		// The four corner colours alternate primary and secondary across the quad.
		barQuad.colors = new Color[]{currentLevel.primaryColor, currentLevel.secondaryColor, currentLevel.secondaryColor, currentLevel.primaryColor};
		mask = GameObject.Find("Mask");
		maskQuad = (Quad)mask.GetComponent(typeof(Quad));
		// At start the bar shows as fully complete.
		SetProgressPercent(1f);
	}
	
	public virtual void SetProgressPercent(float percent)
	{
		// With a bar 4 wide and percent 0.25, the mask is 3 wide and sits at x = 0.5. At 1, the
		// mask's width is 0; Mathf.Lerp clamps percent to the range 0 to 1.
		maskQuad.size = new Vector2(Mathf.Lerp(barQuad.size.x, 0, percent), maskQuad.size.y);
		float maskPositionX = Mathf.Lerp(0, barQuad.size.x / 2, percent);
		Vector3 maskPosition = mask.transform.position;
		maskPosition.x = maskPositionX;
		mask.transform.position = maskPosition;
	}
	
	public virtual void Main()
	{
	}
}
