using UnityEngine;
using System;

[System.Serializable]
public class LevelSelectCrossbar : MonoBehaviour
{
	public GameObject leftBar, rightBar, heading;
	public float spacing, width;

	public virtual void Awake()
	{
		AssignHeading("undefined");
	}

	public virtual void AssignHeading(string content)
	{
		TextMesh headMesh = heading.GetComponent("TextMesh") as TextMesh;
		headMesh.text = content;

		Bounds bounds = headMesh.renderer.bounds;
		float halfWidth = bounds.size.x / 2;
		Bounds leftBounds = leftBar.renderer.bounds;
		float halfBarWidth = leftBounds.size.x / 2;
		// Left bar goes left of the heading and right bar to its right, each separated by the
		// spacing from the text edge.
		float leftX = heading.transform.position.x - halfWidth - halfBarWidth - spacing;
		Vector3 leftPos = leftBar.transform.position;
		leftPos.x = leftX;
		leftBar.transform.position = leftPos;

		float rightX = heading.transform.position.x + halfWidth + halfBarWidth + spacing;
		Vector3 rightPos = rightBar.transform.position;
		rightPos.x = rightX;
		rightBar.transform.position = rightPos;
		// Total width covers the text, both bars and both gaps.
		width = bounds.size.x + (leftBounds.size.x * 2) + (spacing * 2);
	}
}
