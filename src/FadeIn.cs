/*
 * Only prints a message naming its object when it wakes.
 */
using UnityEngine;

[System.Serializable]
public class FadeIn : MonoBehaviour {
	
	public void Awake () {
		print("this script is totally blank " + gameObject.name );
	}
}
