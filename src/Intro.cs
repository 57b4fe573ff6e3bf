/*
 * Drives the intro scene in time with a metronome. Start registers with the metronome, runs the
 * board's intro and fades in the logo; each downbeat may spawn a pulse. When a StartingNote
 * reports a hit, NoteHit plays the effects, keeps this object across the load, stops listening and
 * fades out. The fade's completion calls LoadLevelSelect, which loads the level select scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Intro : Timeable
{
	public GameObject PulsePrefab;
	public GameObject pulseLogo;
	public Color primaryColor;
	public Color secondaryColor;
	MetronomeEmpty _metronome;
	Board _board;
	int _currentMeasure;
	int _currentBeat;
	GameObject _pulseContainer;
	GameParticleEmitter _particleEmitter;
	public AsyncOperation async;
	public Intro()
	{
	}
	
	public virtual void Start()
	{
		GameObject go = GameObject.Find("Board");
		_board = (Board)go.GetComponent(typeof(Board));
		_metronome = (MetronomeEmpty)gameObject.GetComponent(typeof(MetronomeEmpty));
		_pulseContainer = new GameObject("Pulses");
		_pulseContainer.transform.parent = gameObject.transform;
		_particleEmitter = (GameParticleEmitter)GetComponent(typeof(GameParticleEmitter));
		// Starting at -1 lets the first measure start increment it to 0.
		_currentMeasure = -1;
		_currentBeat = 0;
		_metronome.Register(this);
		StartCoroutine(_board.DoIntro());
		pulseLogo.renderer.material.SetColor("_Color", new Color(1,1,1,0));
		// The logo starts fully transparent and fades to opaque over one second after a one-second
		// delay.
		iTween.FadeTo(pulseLogo, new Hash { { "alpha", 1f }, { "time", 1 }, { "delay", 1 } });
	}
	
	public virtual void StartLevel()
	{
		_metronome.StartMetronome();
		_metronome.Play();
		DoPulse();
	}
	
	public override void DownBeat()
	{
		// A cursor of 0 means the beat is the first of a measure.
		if (_metronome.cursor == 0)
		{
			onMeasureStart();
		}
		else
		{
			onBeatStart();
		}
	}
	
	public virtual void onMeasureStart()
	{
		_currentMeasure++;
		_currentBeat = 0;
		onBeatStart();
	}
	
	public virtual void onBeatStart()
	{
		// A pulse is spawned on one sixteenth per measure: with 16 sixteenths per measure, at
		// cursor 8.
		if (_metronome.cursor == _metronome.sixteenthsPerMeasure - 8)
		{
			DoPulse();
		}
	}
	
	public virtual void DoPulse()
	{
		// Each pulse is grouped under the Pulses container and tagged with the current measure.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(PulsePrefab, PulsePrefab.transform.position, PulsePrefab.transform.rotation);
		Pulse pulseComponent = (Pulse)go.GetComponent("Pulse");
		pulseComponent.name = "Pulse";
		pulseComponent.transform.parent = _pulseContainer.transform;
		pulseComponent.measure = _currentMeasure;
		pulseComponent.metronome = _metronome;
		pulseComponent.board = _board;
		pulseComponent.SetColors(primaryColor, secondaryColor);
		pulseComponent.DoPulse();
	}
	
	/// <summary>
	/// Handles the NoteHit message from StartingNote. Hits other than MISS play the normal particle
	/// effect, and a PERFECT hit also plays the perfect effect.
	/// </summary>
	public virtual IEnumerator NoteHit(StartingNote note)
	{
		Vector3 position = note.transform.position;
		if (note.hitType != HIT_TYPE.MISS)
		{
			_particleEmitter.AssignColors(primaryColor, secondaryColor);
			_particleEmitter.NormalEffect(position);
			if (note.hitType == HIT_TYPE.PERFECT)
			{
				_particleEmitter.PerfectEffect(position);
			}
			SfxManager.instance.PlaySound("MenuClick");
		}
		else
		{
			_particleEmitter.MissEffect(position);
			SfxManager.instance.PlaySound("NoteMiss");
		}
		GameObject.Destroy(note.gameObject);
		// This object is kept across the scene load, and the metronome stops calling it before the
		// fade starts.
		DontDestroyOnLoad(this);
		_metronome.Unregister(this);
		FadeOut();
		BroadcastMessage("OnLevelComplete", 1);
		// The empty enumerator means all of this runs at once, with nothing to yield.
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public virtual void FadeOut()
	{
		// iTween calls LoadLevelSelect on this object when the one-second fade ends.
		iTween.FadeTo(gameObject, new Hash { { "alpha", 0f }, { "time", 1 }, { "oncomplete", "LoadLevelSelect" } });
	}
	
	public virtual void Destroy()
	{
		GameObject.Destroy(gameObject);
	}
	
	public virtual IEnumerator LoadLevelSelect()
	{
		Destroy();
		string sceneToLoad = Levels.GetInstance().currentLevel.sceneToLoad;
		async = Application.LoadLevelAsync("LevelSelect");
		yield return async;
		// After the scene finishes loading, the coroutine waits a further 0.3 seconds.
		yield return new WaitForSeconds(0.3f);
	}
	
	public virtual int currentMeasure
	{
		get
		{
			return _currentMeasure;
		}
	}
}
