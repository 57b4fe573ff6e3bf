/*
 * Keeps its object alive across scene loads, then after a later load fades it with iTween over
 * fadeOutTime and destroys it when the fade completes.
 */
using UnityEngine;

[System.Serializable]
public class FadeOnDestroy : MonoBehaviour {
	
	public float fadeOutTime;
	
	private bool _isCreated;
	
	public string levelLoadToIgnore;
	
	public FadeOnDestroy() {
		levelLoadToIgnore = string.Empty;
	}

	public void Awake () {
		DontDestroyOnLoad(gameObject);
		_isCreated = true;
	}
	
	public void OnLevelWasLoaded () {
		if (_isCreated) {
			// Skipped when levelLoadToIgnore matches the loaded level's name.
			if ((levelLoadToIgnore == string.Empty) || (levelLoadToIgnore != Application.loadedLevelName)) { //make sure we're not loading any ignored levels
				iTween.FadeTo(gameObject, iTween.Hash("alpha", 1, "amount", 0, "time", fadeOutTime, "oncomplete", "Destroy"));
			}
		}
	}

	public void Destroy () {
		Destroy(gameObject);
	}
	
}
