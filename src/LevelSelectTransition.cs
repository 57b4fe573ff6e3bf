/*
 * Plays the exit from level select once the LoadLevel coroutine is started with the chosen item.
 * The other items fade out and destroy themselves, the "select a song" heading fades out while
 * "song loading" fades in, and the chosen item is reparented, set looping and slid to positionY.
 * After loadDelayTime it loads the current level's scene asynchronously.
 */
using UnityEngine;
using Boo.Lang;
using System;
using System.Collections;

[Serializable]
public class LevelSelectTransition : MonoBehaviour {
	public float fadeTime;
	public float titleFadeTime;
	public float moveTime;
	public float positionY;
	public float loadDelayTime;
	
	public AsyncOperation async;
	
	public virtual void Awake() {
		// Starts the loading heading fully transparent so that LoadLevel can fade it in.
		Material material = transform.parent.Find("headings/song_loading").gameObject.renderer.material;
		Color color = material.GetColor("_Color");
		
		color.a = 0;
		material.SetColor("_Color", color);
	}
	
	public virtual void Start() {
		
	}
	
	public virtual IEnumerator LoadLevel(GameObject selectedObject) {
		foreach(Transform child in transform) {
			if(child != selectedObject.transform) {
				Hashtable hash = new Hashtable() {
					{"alpha", 1},
					{"amount", 0},
					{"time", fadeTime},
					{"oncomplete", "Destroy"}
				};
				
				iTween.FadeTo(child.gameObject, hash);
			}
		}
		
		GameObject selObj = transform.parent.Find("headings/select_a_song").gameObject;
		Hashtable arg = new Hashtable() {
			{"alpha", 1},
			{"amount", 0},
			{"time", titleFadeTime}
		};
		
		iTween.FadeTo(selObj, arg);
		
		GameObject loadObj = transform.parent.Find("headings/song_loading").gameObject;
		Hashtable loadArg = new Hashtable() {
			{"alpha", 0},
			{"amount", 1},
			{"time", titleFadeTime}
		};
		
		iTween.FadeTo(loadObj, loadArg);
		
		// SendMessage calls RemoveProgress and LoopProgress on every component of the selected
		// object that defines them.
		selectedObject.SendMessage("RemoveProgress");
		selectedObject.SendMessage("LoopProgress");
		
		selectedObject.transform.parent = transform.parent;
		
		iTween.MoveTo(selectedObject, new Vector3(selectedObject.transform.position.x, positionY, selectedObject.transform.position.z), moveTime);
		
		yield return new WaitForSeconds(loadDelayTime);
		
		string sceneToLoad = Levels.GetInstance().currentLevel.sceneToLoad;
		async = Application.LoadLevelAsync(sceneToLoad);
		yield return async;
	}
}
