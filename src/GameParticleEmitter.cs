/*
 * Builds three hit-effect instances under a "ParticleEffects" child in Awake, with emission off so
 * they fire only on demand. Start tints them from Level.instance. PerfectEffect, NormalEffect and
 * MissEffect each move one instance to a position and emit a single burst. The normal effect is a
 * parent of up to three child emitters, kept in _normalChildren so later calls can loop over them.
 * Awake must run before AssignColors or any effect call, since those read the fields it sets.
 */
using UnityEngine;
using Boo.Lang;
using System;
using UnityScript.Lang;

[Serializable]
public class GameParticleEmitter : MonoBehaviour {
	public GameObject perfectParticlePrefab;
	public GameObject normalParticlePrefab;
	public GameObject missParticlePrefab;

	private GameObject _container;

	private GameObject _perfect;
	private GameObject _normal;
	private GameObject _miss;
	
	/// <summary>
	/// Holds ParticleEmitter components, not game objects, and only for children that were found,
	/// so it may hold fewer than three.
	/// </summary>
	private UnityScript.Lang.Array _normalChildren;

	public virtual void Awake() {	
		_container = new GameObject("ParticleEffects");
		_container.transform.parent = transform;
		
		_perfect = (GameObject)Instantiate(perfectParticlePrefab);
		_perfect.transform.parent = _container.transform;
		_perfect.name = "PerfectEffect";
		_perfect.particleEmitter.emit = false;
		
		_normal = (GameObject)Instantiate(normalParticlePrefab);
		_normal.transform.parent = _container.transform;
		_normal.name = "NormalEffect";
		
		_normalChildren = new UnityScript.Lang.Array();
		
		Transform primary = _normal.transform.Find("Primary");
		// A missing child is simply skipped.
		if(primary) {
			primary.particleEmitter.emit = false;
			_normalChildren.Push(primary.gameObject.particleEmitter);
		}
		
		Transform secondary = _normal.transform.Find("Secondary");
		if(secondary) {
			secondary.particleEmitter.emit = false;
			_normalChildren.Push(secondary.gameObject.particleEmitter);
		}
		
		Transform white = _normal.transform.Find("White");
		if(white) {
			white.particleEmitter.emit = false;
			_normalChildren.Push(white.gameObject.particleEmitter);
		}
		
		_miss = (GameObject)Instantiate(missParticlePrefab);
		_miss.transform.parent = _container.transform;
		_miss.name = "MissEffect";
		_miss.particleEmitter.emit = false;
	}
	
	public virtual void Start() {
		// With no Level instance, the prefabs keep their own colors.
		if(Level.instance) {
			Color primary = Level.instance.primaryColor;
			Color secondary = Level.instance.secondaryColor;
		
			AssignColors(primary, secondary);
		}
	}
	
	/// <summary>
	/// Takes object parameters and casts them to Color, so any other value fails at the cast; the
	/// miss effect is left untinted.
	/// </summary>
	public virtual void AssignColors(object primaryColor, object secondaryColor) {
		for(int i = 0; i < _normalChildren.length; i++) {
			ParticleEmitter emitter = (ParticleEmitter) _normalChildren[i];
			
			emitter.renderer.sharedMaterial.SetColor("_Color", (Color)primaryColor);
			emitter.renderer.sharedMaterial.SetColor("_SecondColor", (Color)secondaryColor);
			emitter.renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
			emitter.renderer.sharedMaterial.renderQueue = 3500;
		}
		
		_perfect.renderer.sharedMaterial.SetColor("_Color", (Color)primaryColor);
		_perfect.renderer.sharedMaterial.SetColor("_SecondColor", (Color)secondaryColor);
		_perfect.renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
		_perfect.renderer.sharedMaterial.renderQueue = 3500;
	}
	
	public virtual void PerfectEffect(Vector3 pos) {
		_perfect.transform.position = pos;
		// Sets _Amount again on each burst, so the burst uses the current Game.gradientAmount
		// rather than the value from AssignColors.
		_perfect.renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
		_perfect.particleEmitter.Emit();
	}
	
	public virtual void NormalEffect(Vector3 pos) {
		_normal.transform.position = pos;
		
		for(int i = 0; i < _normalChildren.length; i++) {
			ParticleEmitter emitter = (ParticleEmitter) _normalChildren[i];
			
			emitter.renderer.sharedMaterial.SetFloat("_Amount", Game.gradientAmount);
			
			emitter.Emit();
		}
	}
	
	public virtual void MissEffect(Vector3 pos) {
		_miss.transform.position = pos;
		_miss.particleEmitter.Emit();
	}
}
