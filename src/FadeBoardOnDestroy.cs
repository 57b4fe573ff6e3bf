/*
 * Fades a Board's alpha to zero with iTween and then destroys its object, which persists across
 * scene loads. Either OnLevelComplete overload starts the fade, and iTween calls SetAlpha on each
 * update and Destroy at the end.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent (typeof (Board))]

public class FadeBoardOnDestroy : MonoBehaviour {
	
	public float fadeOutTime;
	
	private Board _board;
	
	public void Awake() {
		DontDestroyOnLoad(gameObject);
		_board = (Board)GetComponent(typeof(Board));
	}
	
	public void OnLevelComplete() {
		this._OnLevelComplete(fadeOutTime);
	}
	
	private void _OnLevelComplete (float fadeTime) {
		// Unparenting keeps the board from being moved or destroyed with its former parent while
		// it fades.
		transform.parent = null;
		Vector3 position = transform.position;
		position.z = -3;
		transform.position = position;
		iTween.ValueTo(gameObject, iTween.Hash("from", _board.alpha, "to", 0f, "time", fadeTime, "onupdate", "SetAlpha", "oncomplete", "Destroy"));
	}
	
	public void OnLevelComplete (float fadeTime) {
		this._OnLevelComplete(fadeTime);
	}
	
	
	public void SetAlpha (float value) {
		_board.alpha = value;
	}
	
	public void Destroy () {
		Destroy(gameObject);
	}
}
