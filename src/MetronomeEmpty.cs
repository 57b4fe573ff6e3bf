/*
 * Runs the sample-based beat detection without any audio: FixedUpdate converts frame time into a
 * sample count and calls Beat once per new sixteenth index, and Play starts that count below zero
 * for a count-in.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode]
public class MetronomeEmpty : Metronome {
	private int _lastDeltaSamples;
	private int _lastBeat;
	
	private int _sampleOffset;
	
	private bool _isPaused;
	
	private int _timeSamples = 0;
	private int _samplesPerFrame = 200;
	
	public override void Awake () {
		base.Awake();
		// Repeats the base's disable so FixedUpdate waits for Play or StartMetronome.
		enabled = false;
	}
	
	public override void StartMetronome() {
		_isPaused = false;
		base.StartMetronome();
		_sampleOffset = 0;
	}
	
	public override void StopMetronome() {
		_isPaused = true;
		base.StopMetronome();
	}
	
	public virtual void Play() {
		enabled = true;
		// The count starts one measure plus six sixteenths before zero; at 120 bpm in 3/4 that is
		// 18 * 5512 = 99216 samples.
		_timeSamples = -samplesPerMeasure - (6 * samplesPerSixteenth);
	}
	
	public override void FixedUpdate() {
		// The milliseconds of this step divided by msPerSample give the samples to add; the int
		// cast drops fractions.
		float samplesPerUpdate = Time.deltaTime * 1000 / msPerSample;
		_timeSamples = (int)(_timeSamples + samplesPerUpdate);
		
		// Rounds down, so negative samples in the count-in fall in their own sixteenths.
		int downbeat = (int)Math.Floor((double)currentSample / samplesPerSixteenth);
		int deltaSamples = Mathf.Abs(currentSample - downbeat * samplesPerSixteenth);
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
		// Values outside 0 to 1 mean the position is before or after the given measure.
		return sample / samplesPerMeasure;
	}
	
	public virtual float GetSixteenthPercent(int startSixteenth, int endSixteenth) {
		float start = samplesPerSixteenth * startSixteenth;
		float end = samplesPerSixteenth * endSixteenth;
		return (currentSample - start) / (end - start);
	}
	
	public virtual int GetSampleDistanceToSixteenth(int sixteenth) {
		int sampleSixteenth = sixteenth * samplesPerSixteenth;
		return sampleSixteenth - currentSample;
	}
	
	public virtual bool isPaused { get { return _isPaused; } }
	public virtual int currentSample { get { return timeSamples - _sampleOffset; } }
	public virtual int timeSamples { get { 
		return _timeSamples;
	} }
	public virtual float secondsPerMeasure { get { return secondsPerDownBeat * beatsPerMeasure; } }
}
