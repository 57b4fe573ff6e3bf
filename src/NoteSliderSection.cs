/*
 * Plain serializable pair of inner and outer points for one slider section.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class NoteSliderSection {
	public Vector3 inner;
	public Vector3 outer;
}
