/*
 * Turns tempo and meter into sixteenth-note timing and ticks registered listeners: the bpm and
 * beatsPerMeasure setters derive milliseconds and samples per sixteenth, FixedUpdate spends
 * accumulated frame time through Beat, and on every fourth sixteenth Beat calls DownBeat on each
 * registered Timeable.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
[ExecuteInEditMode]
public class Metronome : UnityEngine.MonoBehaviour {
	private int _beatUnit = 4;
	private int _sixteenthsPerMeasure = (3 * 4);
	
	[SerializeField]
	private int _beatsPerMeasure = 3;
	
	private int _samplesPerSixteenth;
	private float _msPerSixteenth;
	
	[SerializeField]
	private float _bpm = 120;
	
	private int _cursor;
	private float _time;
	
	private AudioSource _tickSource;
	
	private UnityScript.Lang.Array _timeables;
	private float _msPerSample = 0.022675738f;

	
	/// <summary>
	/// Running both setters derives the timing from the serialized values, with the beat count set
	/// last; disabling holds off FixedUpdate until StartMetronome.
	/// </summary>
	public virtual void Awake() {
		bpm = _bpm;
		beatsPerMeasure = _beatsPerMeasure;
		enabled = false;
		_timeables = new UnityScript.Lang.Array();
	}
	public virtual void StartMetronome() {
		_time = 0;
		enabled = true;
	}
	public virtual void StopMetronome() {
		enabled = false;
	}
	
	public virtual void FixedUpdate() {
		_time += Time.deltaTime * 1000;
		// This is a loop rather than an if, so a long step fires several beats and keeps the
		// remainder for the next call.
		while(_time > _msPerSixteenth) {
			_time -= _msPerSixteenth;
			Beat();
		}
	}
	
	public virtual void DownBeat() {
		for(int i = 0; i < _timeables.length; i++) {
			Timeable timeable = (Timeable)_timeables[i];
			timeable.DownBeat();
		}
	}
	
	public virtual void Beat() {
		// With beatUnit 4 and 12 sixteenths, cursors 0, 4 and 8 trigger a down beat, and then the
		// cursor wraps to 0.
		if (_cursor % _beatUnit == 0) DownBeat();
		if((_cursor += 1) >= _sixteenthsPerMeasure) _cursor = 0;
	}
	
	public virtual void Register(object @object) {
		_timeables.push(@object);
	}
	public virtual void Unregister(object @object) {
		int i = _timeables.length;
		// Walking backward keeps indices valid after splice and removes every copy of the object.
		while((i -= 1) >= 0) {
		    if(Equals(_timeables[i], @object)) _timeables.splice(i,1);
		}
	}
	
	public virtual float GetMeasurePercent(int measure) {
		return 0;
	}

	public virtual int cursor { get { return _cursor; } }
	
	public virtual float bpm {
		get { return _bpm; }
		set {
			_bpm = value;
			if(_bpm < 1) _bpm = 1;
			_recalculateBpm();
		}
	}
	
	public virtual int beatUnit { get { return _beatUnit; } }
	
	public virtual int beatsPerMeasure {
		get { return _beatsPerMeasure; }
		set {
			int beats = value;
			if(beats < 1) beats = 1;
			_beatsPerMeasure = beats;
			_sixteenthsPerMeasure = _beatsPerMeasure * _beatUnit;
			_recalculateBpm();
		}
	}
	
	public virtual float tempo { get { return _msPerSixteenth; } }
	
	public virtual int samplesPerSixteenth { get { return _samplesPerSixteenth; } }
	public virtual int sixteenthsPerMeasure { get { return _sixteenthsPerMeasure; } } 
	public virtual int samplesPerMeasure { get { return _sixteenthsPerMeasure * _samplesPerSixteenth; } } 
	public virtual float secondsPerDownBeat { get { return _msPerSixteenth*_beatUnit/1000; } }
	
	public virtual float msPerSample { get { return _msPerSample; } }
	
	private void _recalculateBpm() {
		// A measure lasts 60000 * beatsPerMeasure / bpm ms; at 120 bpm and 3 beats that is 1500
		// ms, so 125 ms per sixteenth and about 5512 samples after truncation.
		float bps = _bpm / _beatsPerMeasure;
		float spb = 60 / bps;
		float mspb = spb * 1000;
		
		_msPerSixteenth = mspb / _sixteenthsPerMeasure;
		_samplesPerSixteenth = (int)(_msPerSixteenth / _msPerSample);
	}
}
