/*
 * Start waits a single frame and then loads the scene named in nextScene; FixedUpdate and Main do
 * nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class OpeningVideo : MonoBehaviour
{
	public string introMoviePath;
	public string nextScene;
	public OpeningVideo()
	{
	}
	
	public IEnumerator Start()
	{
		yield return null;
		Application.LoadLevel(nextScene);
	}
	
	public virtual void FixedUpdate()
	{
	}
	
	public virtual void Main()
	{
	}
}
