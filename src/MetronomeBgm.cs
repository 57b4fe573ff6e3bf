/*
 * Drives beats from the background clip's playback position rather than from summed frame time:
 * FixedUpdate maps currentSample to a sixteenth index and calls Beat once per new index. Until the
 * audio runs, a negative count-in in fakeSamples serves as the position; PlayFake advances it each
 * frame and then starts the clip.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(AudioSource))]
public class MetronomeBgm : Metronome {
	[SerializeField]
	private AudioSource _audioSource;
	[SerializeField]
	private AudioClip _bgm;
	
	private bool _isPaused;
	
	private int _deltaSamples;
	private int _lastDeltaSamples;
	private int _lastBeat;
	
	private int _sampleOffset;
	
	public override void Awake () {
		base.Awake();
		_audioSource = (AudioSource)gameObject.GetComponent("AudioSource");
		_audioSource.playOnAwake = false;
		_audioSource.clip = bgm;
		_audioSource.panLevel = 0;

	}
	
	public virtual object playFromCurrent {
		set {
			if (Boo.Lang.Runtime.RuntimeServices.ToBool(value)) {
				fakeSamples = 0;
			}
		}
	}
	
	public override void StartMetronome() {
		if (!bgm) throw new Exception ("No BGM set on MetronomeBgm");
		_audioSource.Play();
		_isPaused = false;
		base.StartMetronome();
		// Moves currentSample one sixteenth behind the clip's position.
		_sampleOffset = samplesPerSixteenth;
	}
	
	public override void StopMetronome() {
		_audioSource.Stop();
	}
	
	public virtual void Pause() {
		if (fakeSamples >= 0)
			_audioSource.Pause();
		_isPaused = true;
	}
	
	public virtual void Play() {
		if (fakeSamples >= 0)
			_audioSource.Play();
		_isPaused = false;
	}

	/// <summary>
	/// While this count-in is negative it serves as timeSamples, and Pause and Play leave the audio
	/// alone; once it reaches 0, the clip's position is used.
	/// </summary>
	private int fakeSamples = -200000;
	private int _samplesPerFrame = 200;
	
	public virtual IEnumerator PlayFake() {
		// The count-in is one measure plus two sixteenths, e.g. 14 * 5512 = 77168 samples at 120
		// bpm in 3/4; pausing freezes it.
		fakeSamples = -samplesPerMeasure - (2 * samplesPerSixteenth);
		while (fakeSamples < 0) {
			float samplesPerUpdate = Time.deltaTime * 1000 / msPerSample;
			if (!isPaused)
				fakeSamples = (int)(fakeSamples + samplesPerUpdate);
			yield return null;
		}
		Play();
	}

	public virtual void PlayMeasure(int measure) {
		// Any negative measure clamps to -1 and takes the count-in path instead of seeking.
		measure = Mathf.Clamp(measure, -1, totalMeasures - 1);
		if (measure >= 0) {
			_audioSource.timeSamples = measure * samplesPerMeasure;
			Play();
		} else {
			StopMetronome();
			StartCoroutine(PlayFake());
		}
	}
	
	public override void FixedUpdate() {
		int downbeat = (int)Math.Floor((double)currentSample / samplesPerSixteenth);
		int deltaSamples = Mathf.Abs(currentSample - downbeat * samplesPerSixteenth);
		// Floor keeps deltaSamples between 0 and one sixteenth; a sample exactly on a boundary
		// waits for the next call, and _lastBeat stops a repeat Beat for the same index.
		if (deltaSamples > 0 && deltaSamples < samplesPerSixteenth) {
			if (_lastBeat != downbeat) {
				Beat();
				_lastBeat = downbeat;
			}
		}
		_lastDeltaSamples = deltaSamples;
	}
	
	public override float GetMeasurePercent(int measure) {
		float startSample = measure * samplesPerMeasure;
		float sample = currentSample - startSample;
		return sample / samplesPerMeasure;
	}
	
	public virtual float GetSixteenthPercent(int startSixteenth, int endSixteenth) {
		float start = samplesPerSixteenth * startSixteenth;
		float end = samplesPerSixteenth * endSixteenth;
		// The result is below 0 before startSixteenth and above 1 after endSixteenth.
		return (currentSample - start) / (end - start);
	}
	
	public virtual int GetSampleDistanceToSixteenth(int sixteenth) {
		int sampleSixteenth = sixteenth * samplesPerSixteenth;
		return sampleSixteenth - currentSample;
	}
	
	public virtual bool isPaused { get { return _isPaused; } }
	public virtual int currentSample { get { return timeSamples - _sampleOffset; } }
	public virtual int timeSamples { get { 
		return fakeSamples >= 0 ? audio.timeSamples : fakeSamples;
	} }
	public virtual float secondsPerMeasure { get { return secondsPerDownBeat * beatsPerMeasure; } }
	/// <summary>
	/// Integer division drops a trailing partial measure.
	/// </summary>
	public virtual int totalMeasures { get { return !bgm ? 0 : bgm.samples / samplesPerSixteenth / sixteenthsPerMeasure; } }
	
	public virtual AudioClip bgm {
		get { return _bgm; }
		set {
			_bgm = value;
			_audioSource.clip = _bgm;
		}
	}
}
