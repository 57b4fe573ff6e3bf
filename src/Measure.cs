/*
 * Stands for one measure whose children are its notes and spawners: setting id renames the object,
 * HideNotes and ShowNotes toggle each direct child's renderer or, where it has none, its
 * NoteSpawner hidden flag, and PlayAll broadcasts Animate only when the given id matches this one.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class Measure : UnityEngine.MonoBehaviour {
	[SerializeField]
	private int _id;
	private bool _hidden;
	private MusicElement[] _musicElements;
	
	public virtual int id {
		get { return _id; }
		set {
			this._id = value;
			// The name is one-based, so id 0 gives "Measure 1".
			gameObject.name = "Measure " + (this._id + 1);
		}
	}

	public virtual void HideNotes() {
		foreach (Transform tf in gameObject.transform) {
			if (tf.renderer) {
				tf.renderer.enabled = false;
			}else {
				NoteSpawner ns = (NoteSpawner)tf.GetComponent(typeof(NoteSpawner));
				if (ns) {
					ns.hidden = true;
				}
			}
		}
		_hidden = true;
	}
	
	public virtual void ShowNotes() {
		foreach (Transform tf in gameObject.transform) {
			if (tf.renderer)
				tf.renderer.enabled = true;
			else {
				NoteSpawner ns = (NoteSpawner)tf.GetComponent(typeof(NoteSpawner));
				if (ns) {
					ns.hidden = false;
				}
			}
		}
		_hidden = false;
	}
	
	public virtual void PlayAll(int id) {
		if (_id == id) {
			BroadcastMessage("Animate", null, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual MusicElement[] musicElements { get { return null; } }
}
