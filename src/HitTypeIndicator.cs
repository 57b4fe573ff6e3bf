/*
 * Shows a hit label made of a line quad and two text meshes, and sets their text and visibility
 * together.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class HitTypeIndicator : MonoBehaviour
{
	public Quad line;
	public TextMesh type;
	public TextMesh num;
	public HitTypeIndicator()
	{
	}
	
	public virtual void SetType(string value)
	{
		// The type text is always shown in lower case.
		type.text = value.ToLower();
	}
	
	public virtual void SetNum(int value)
	{
		num.text = value.ToString();
	}
	
	/// <summary>
	/// All three renderers are switched together, so the label never shows in part.
	/// </summary>
	public virtual void SetVisible(bool value)
	{
		line.renderer.enabled = value;
		type.renderer.enabled = value;
		num.renderer.enabled = value;
	}
}
