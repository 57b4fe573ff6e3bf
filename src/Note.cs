/*
 * A note that rides an arc around the board from startingAngle to endingAngle as the metronome
 * moves from its start sixteenth to its end sixteenth. Animate chains three named coroutines: wait
 * until visible, move and scale in, then keep expanding past the target until the note counts as
 * missed. LateUpdate tracks the sample distance to the target, which OnHit grades as perfect, nice
 * or miss; the collider marks a note not yet scored.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class Note : MusicElement {
	public int sampleDistance;
	[System.NonSerialized] public static bool first = true;
	
	public float startingAngle;
	public float endingAngle;
	public float radius;
	
	public NOTE_DIRECTION direction = NOTE_DIRECTION.CW;
	public HIT_TYPE hitType;
	public TrailRenderer trail;
	
	private Vector2 maxScale = new Vector2(20, 20);
	
	[System.NonSerialized] public static Material startMaterial;
	public Material noteActiveMaterial;
	[System.NonSerialized] public static Material activeMaterial;
	
	private Quad _quad;
	private Vector2 _neutralScale;
	private float _endSixteenth;
	private float _startSixteenth;
	private float _totalSixteenths;
	private float _beatLength;
	
	private float _expandAnimationStart;
	private float _noteAnimationEnd;
	
	private bool _noteActive;
	
	private float _noteZ = -40;
	
	private float _SampleTimeRangePerfect;
	private float _SampleTimeRange;
	private float _scalarSixteenthLength;

	private bool _autoPlay;
	private float _autoPlayRange;



	public virtual void Init(NoteSpawner spawner) {
		direction = spawner.direction;
		beat = spawner.beat;
		startingAngle = spawner.startingAngle;
		endingAngle = spawner.endingAngle;
		// Setup reruns here only when Start has already run; otherwise Start does it with these
		// values.
		if (_awake) {
			InitNote();
			InitNoteMaterials();
			InitNoteTiming();
			InitNoteScale();
			StartCoroutine(Animate());
		}
	}
	
	public override void Start() {
		radius = 95;
		// Fetched before the setup calls because InitNoteScale and the animation steps use it.
		_quad = (Quad)GetComponent(typeof(Quad));
		base.Start();
		InitNote();
		InitNoteMaterials();
		InitNoteTiming();
		InitNoteScale();
		StartCoroutine(Animate());	
	}
	
	public virtual void InitNote() {
		Measure measure = (Measure)transform.parent.GetComponent("Measure");
		this.measure = measure.id;
		
		renderer.enabled = false;
		_noteActive = false;
		trail.enabled = false;
		if (!collider) gameObject.AddComponent(typeof(SphereCollider));
	}
	
	public virtual void InitNoteMaterials() {
		// These materials are static, so only the first note configures them from ring 0, and
		// every later note reuses startMaterial.
		if (first) {
			Material mat = board.rings[0].renderer.material;
			
			activeMaterial = noteActiveMaterial;
			activeMaterial.SetColor("_Color", level.primaryColor);
			activeMaterial.SetColor("_SecondColor", level.secondaryColor);
			activeMaterial.SetFloat("_Alpha", 1);
			activeMaterial.renderQueue = 4000;
			
			renderer.sharedMaterial.SetColor("_Color", mat.GetColor("_Color"));
			renderer.sharedMaterial.SetColor("_SecondColor", mat.GetColor("_SecondColor"));
			renderer.sharedMaterial.SetFloat("_Radius", mat.GetFloat("_Radius"));
			renderer.sharedMaterial.SetFloat("_Amount", mat.GetFloat("_Amount"));
			renderer.sharedMaterial.renderQueue = 4000;
			
			startMaterial = renderer.sharedMaterial;
			first = false;
		}
		renderer.sharedMaterial = startMaterial;
	}
	
	public virtual void InitNoteTiming() {
		int samplesPerSixteenth = metronome.samplesPerSixteenth;
		// Hit windows in samples: 0.75 and 2 sixteenths on either side of the target.
		_SampleTimeRangePerfect = samplesPerSixteenth * 0.75f;
		_SampleTimeRange = samplesPerSixteenth * 2;
		// For example, measure 2, 12 sixteenths per measure, beat 3 and 5 rings give end 27, start
		// 11, total 16, beatLength 0.25, expand start 0.75 and animation end 1.125.
		_endSixteenth = measure * metronome.sixteenthsPerMeasure + beat;
		_startSixteenth = _endSixteenth - ((board.ringCount - 1) * 4);
	
		_totalSixteenths = _endSixteenth - _startSixteenth;
		_beatLength = 4/_totalSixteenths;
		
		_scalarSixteenthLength = 1/_totalSixteenths;
		
		float endAnimationTranslatedTime = _SampleTimeRange / samplesPerSixteenth * _scalarSixteenthLength;
		_expandAnimationStart = 1 - _beatLength;
		_noteAnimationEnd = 1 + endAnimationTranslatedTime;
		_autoPlayRange = _SampleTimeRangePerfect;
	}
	
	public virtual void InitNoteScale() {
		_neutralScale = new Vector2(10, 10);
		_quad.size = Vector2.one;
	}
	
	public virtual IEnumerator Animate() {
		radius = board.GetRadiusAtIndex(beat);
		UpdatePosition(startingAngle);
		// Started by name so Reset can stop each one with StopCoroutine(string).
		yield return StartCoroutine("WaitForAnimationStart");
		yield return StartCoroutine("UpdateAngle");
		yield return StartCoroutine("WaitForAnimationEnd");
		
	}
	
	public virtual void UpdatePosition(float value) {
		// Angles are radians around the world origin, with every note at the same z.
		float xPos = Mathf.Cos(value) * radius;
		float yPos = Mathf.Sin(value) * radius;
		transform.position = new Vector3(xPos, yPos, _noteZ);
	}
	
	public virtual IEnumerator WaitForAnimationStart() {
		while (position < 0) yield return null;
		UpdatePosition(startingAngle);
		renderer.enabled = true;
		trail.enabled = true;
	}
	
	public virtual IEnumerator UpdateAngle() {
		while (position < 1) {
			UpdatePosition(angle);
			if (position <= _beatLength) {
				AnimationIn();
			} else if (position > _expandAnimationStart) {
				AnimationOut();
			}
			yield return null;
		}
	}
	
	public virtual IEnumerator WaitForAnimationEnd() {
		// Keeps the note alive past the target for as long as the NICE window, then calls
		// MissedNote.
		while (position < _noteAnimationEnd) {
			AnimationOut();
			yield return null;
		}
		MissedNote();
	}
	
	public virtual void AnimationIn() {
		// Grows from zero to the neutral size of 10 over the first beat of travel.
		float presetPosition = position / _beatLength;
		_quad.size = _neutralScale * presetPosition;
		trail.startWidth = 10 * _quad.size.x;
	}
	
	public virtual void AnimationOut() {
		float postsetPosition = 
			(position - _expandAnimationStart) / (_noteAnimationEnd - _expandAnimationStart);
		_quad.size = Vector3.Lerp(_neutralScale, maxScale, postsetPosition);
		trail.startWidth = 10 * _quad.size.x;
	}
	
	public virtual float position { get { return metronome.GetSixteenthPercent((int)_startSixteenth, (int)_endSixteenth); } }
	public virtual float angle { get { return Mathf.Lerp(startingAngle, endingAngle, position); } }
	
	public virtual void MissedNote() {
		// The collider doubles as a not-yet-scored flag; removing it stops a second NoteHit.
		if (collider) {
			hitType = HIT_TYPE.MISS;
			SendMessageUpwards("NoteHit", this);			
		}
		DestroyImmediate(collider);
	}
	
	public virtual void Reset() {
		StopCoroutine("WaitForAnimationStart");
		StopCoroutine("UpdateAngle");
		StopCoroutine("WaitForAnimationEnd");
	}
	
	
	public virtual void LateUpdate() {
		if (!renderer.enabled) return;
		sampleDistance = metronome.GetSampleDistanceToSixteenth((int)_endSixteenth);
		// The distance is positive before the target and negative after; the active look switches
		// on once the note is within 8 sixteenths, and farther notes return early.
		if (sampleDistance <= 8 * metronome.samplesPerSixteenth) {
			if (!_noteActive) {
				gameObject.tag = "Glowing";
				renderer.sharedMaterial = activeMaterial;
				_noteActive = true;
			}
		} else {
			return;
		}
		if (_autoPlay) {
			float dist = Mathf.Abs(sampleDistance);
			if (dist <= _autoPlayRange)
				OnHit();
		}

		// t is 0 at 4 sixteenths away and 1 from the target onward; 2 sixteenths away gives 0.5,
		// scaled by Game.gradientAmount.
		float t = Mathf.Clamp(1 - (sampleDistance / (4f * metronome.samplesPerSixteenth)), 0, 1);
		SendMessage("SetColor", Color.Lerp(new Color(0, 1, 1, 1), new Color(1, 1, 1, 1), t * Game.gradientAmount), SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnHit() {
		if (Game.isPaused) return;
		if (collider) {
			// With about 5512 samples per sixteenth, 3000 samples off is PERFECT (up to 4134),
			// 8000 is NICE (up to 11024), and more is a miss.
			float dist = Mathf.Abs(sampleDistance);
			if (dist <= _SampleTimeRangePerfect) {
				hitType = HIT_TYPE.PERFECT;
				SendMessageUpwards("NoteHit", this);
			} else if (dist <= _SampleTimeRange){
				hitType = HIT_TYPE.NICE;
				SendMessageUpwards("NoteHit", this);
			} else {
				MissedNote();
			}			
		}
		DestroyImmediate(collider);
	}
}
