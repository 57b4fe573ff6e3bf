/*
 * Starts its object 3000 units along +x and slides it linearly to the origin over slideTime, then
 * sends it StartAnimation.
 */
using UnityEngine;

[System.Serializable]
public class LoadingScreenSlideLeft : MonoBehaviour {
	
	public float slideTime;
	
	public LoadingScreenSlideLeft() {
		slideTime = 1.0f;
	}
	
	public void Awake () {
		transform.position = new Vector3(3000, 0, 0);
		iTween.MoveTo(gameObject, iTween.Hash("position", Vector3.zero, "time", slideTime, "easetype", iTween.EaseType.linear, "oncomplete", "StartAnimation"));
	}
}
