/*
 * Plays sound effects by name: SfxManager maps names to clips, and each request spawns a
 * persistent object whose Sfx adds an AudioSource and plays the clip. PlaySound starts playback
 * itself; CreateSound returns an unstarted Sfx for the caller to run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class Sfx : MonoBehaviour {
	public AudioClip sound;
	public bool autoDestroy;
	
	public Sfx() {
		autoDestroy = true;
	}

	public IEnumerator PlaySound() {

		gameObject.AddComponent(typeof(AudioSource));

		audio.clip = sound;	
		audio.Play();
		yield return new WaitForSeconds(sound.length);

		// Sfx objects from CreateSound have autoDestroy off, so they stay until destroyed
		// elsewhere.
		if(autoDestroy) Destroy(gameObject);
	}

}

[System.Serializable]
public class SfxManager : MonoBehaviour {
	
	public SfxData[] sounds;
	[System.NonSerialized]
	public static SfxManager instance;
	private Hashtable _hash;
	
	public void Awake() {
		instance = this;
		_hash = new Hashtable();
		for (int i=0; i<sounds.Length; i++) {
			SfxData s = sounds[i];
			// A repeated name overwrites the earlier clip.
			_hash[s.name] = s.audio;
		}
	}

	public Sfx CreateSound(string name) {
		// An unknown name gives null from the Hashtable, so null is returned.
		AudioClip sound = (AudioClip)_hash[name];
		if (sound != null) {
			//create the object and set the audio to play
			GameObject sfxObject = new GameObject("SFX " + name);
			DontDestroyOnLoad(sfxObject);
			
			Sfx sfx = (Sfx)sfxObject.AddComponent(typeof(Sfx));
			sfx.sound = sound;
			sfx.autoDestroy = false;
			return sfx;
		} else {
			return null;
		}		
	}
	
	public void PlaySound (string name) {
		AudioClip sound = (AudioClip)_hash[name];
		if (sound != null) {
			//create the object and set the audio to play
			GameObject sfxObject = new GameObject("SFX " + name);
			DontDestroyOnLoad(sfxObject);
			
			Sfx sfx = (Sfx)sfxObject.AddComponent(typeof(Sfx));
			sfx.sound = sound;					
			StartCoroutine(sfx.PlaySound());		//start the coroutine
		}
	}
	
}

[System.Serializable]
public class SfxData {
	public AudioClip audio;
	public string name;
}
