/*
 * Holds settings for a rate-the-app prompt; Start is empty, so the class itself never reads them.
 */
using UnityEngine;
using Boo.Lang;
using System;

[Serializable]
public class RateThisApp : MonoBehaviour {
	[NonSerialized] 
	public static bool checkRan = false;
	
	public int runCount;
	public int hoursToWait;
	
	public string title;
	public string message;
	
	public string iTunesUrl;

	// Use this for initialization
	public virtual void Start () {
		
	}
}
