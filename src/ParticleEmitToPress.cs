/*
 * Emits a particle burst wherever the screen is pressed. Each touch that begins, and each "Fire1"
 * press, is turned into a world point and passed to ShowParticles. ShowParticles moves each child
 * emitter found in one pulse instance to that point and emits.
 */
using UnityEngine;
using Boo.Lang;
using System;
using UnityScript.Lang;

[Serializable]
public class ParticleEmitToPress : MonoBehaviour {
	public GameObject PulseObject;
	
	private GameObject[] _pulses;
	
	private GameObject _particle;
	private UnityScript.Lang.Array _particleSystems;
	
	public virtual void Awake() {
		_particleSystems = new UnityScript.Lang.Array();
		
		// One instance is made here and reused for every press.
		_particle = (GameObject)Instantiate(PulseObject, Vector3.zero, PulseObject.transform.rotation);

		Transform primary = _particle.transform.Find("Primary");
		if(primary) _particleSystems.Push(primary.gameObject);
		
		Transform secondary = _particle.transform.Find("Secondary");
		if(secondary) _particleSystems.Push(secondary.gameObject);
		
		Transform white = _particle.transform.Find("White");
		if(white) _particleSystems.Push(white.gameObject);
	}
	
	public virtual void ShowParticles(Vector3 pos) {
		for(int i = 0; i < _particleSystems.length; i++) {
			GameObject effect = (GameObject)_particleSystems[i];
			
			effect.transform.position = pos;
			effect.particleEmitter.Emit();
		}
	}

	public virtual void Update() {
		Vector3 worldPos = new Vector3();
		
		foreach(Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began) {
				// Touches use this object's z as the depth, while the mouse path passes
				// Input.mousePosition, whose z is 0.
				worldPos = Camera.main.ScreenToWorldPoint(new Vector3(touch.position.x, touch.position.y, transform.position.z));
				
				ShowParticles(worldPos);
			}
		}
		
		if(Input.GetButtonDown("Fire1")) {
			worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			
			ShowParticles(worldPos);
		}
	}
}
