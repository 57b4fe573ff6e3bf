/*
 * The clickable note in the intro. It orbits the board at a ring's radius, fades in as its target
 * sixteenth comes near, and grows in after a delay. Each LateUpdate refreshes the sample distance
 * to that sixteenth. When the mouse ray hits its collider, OnHit grades the timing and sends
 * NoteHit up to Intro. It relies on its parent having Intro and MetronomeEmpty components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class StartingNote : MonoBehaviour
{
	public int startingRingIndex;
	public float angleUpdateSpeed;
	Board _board;
	Intro _intro;
	MetronomeEmpty _metronome;
	float _angle;
	float _SampleTimeRangePerfect;
	float _SampleTimeRange;
	public int sampleDistance;
	public HIT_TYPE hitType;
	public float growTime;
	public float waitTime;
	float _growTime;
	Vector3 _startScale;
	public Vector3 maxScale;
	public float p;
	float _currentNoteAlpha;
	GameObject _trail;
	TrailRenderer _trailRenderer;
	public StartingNote()
	{
	}
	
	public IEnumerator Start()
	{
		_board = Board.GetInstance();
		_intro = (Intro)transform.parent.GetComponent(typeof(Intro));
		_metronome = (MetronomeEmpty)transform.parent.GetComponent(typeof(MetronomeEmpty));
		_trail = (GameObject)UnityEngine.Object.Instantiate(_board.TrailPrefab, transform.position, _board.TrailPrefab.transform.rotation);
		_trail.transform.parent = transform;
		Vector3 trailPosition = _trail.transform.position;
		// The trail is set to z -4 while the note keeps its own depth.
		trailPosition.z = -4;
		_trail.transform.position = trailPosition;
		_trailRenderer = (TrailRenderer)_trail.GetComponent(typeof(TrailRenderer));
		renderer.sharedMaterial.SetColor("_Color", _intro.primaryColor);
		renderer.sharedMaterial.SetColor("_SecondColor", _intro.secondaryColor);
		renderer.sharedMaterial.SetFloat("_Amount", 1);
		GameObject gray = GameObject.Find("Gray");
		// The Gray object takes its colours, radius and amount from the first ring's material.
		Material ringMaterial = Board.GetInstance().rings[0].renderer.material;
		gray.renderer.sharedMaterial.SetColor("_Color", ringMaterial.GetColor("_Color"));
		gray.renderer.sharedMaterial.SetColor("_SecondColor", ringMaterial.GetColor("_SecondColor"));
		gray.renderer.sharedMaterial.SetFloat("_Radius", ringMaterial.GetFloat("_Radius"));
		gray.renderer.sharedMaterial.SetFloat("_Amount", ringMaterial.GetFloat("_Amount"));
		gray.renderer.sharedMaterial.renderQueue = 3500;
		// Timing windows in samples: with 1000 samples per sixteenth, perfect is within 500 and
		// nice is within 2000.
		_SampleTimeRangePerfect = _metronome.samplesPerSixteenth / 2;
		_SampleTimeRange = _metronome.samplesPerSixteenth * 2;
		_startScale = transform.localScale;
		// The note starts at a tenth of its scale; IntroAnimation grows it back to the scale it
		// began with.
		transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
		// Calling Update once places and tints the note before the first rendered frame.
		Update();
		yield return StartCoroutine(IntroAnimation());
	}
	
	public virtual void Update()
	{
		float alpha = 0;
		// The target alpha is nonzero only when position is between 0 and 0.2; at 0.1 it is 0.5.
		if (position < 0.2f && position > 0)
		{
			alpha = 1f - (position / 0.2f);
		}
		// The alpha moves 9% of the way toward its target each frame, so changes are smoothed.
		float diffAlpha = (alpha - _currentNoteAlpha) * 0.09f;
		_currentNoteAlpha += diffAlpha;
		renderer.sharedMaterial.SetFloat("_Alpha", _currentNoteAlpha);
		renderer.sharedMaterial.renderQueue = 10000;
		// The orbit radius is that of ring index startingRingIndex * 4, and the angle step is
		// applied per frame, not per second.
		float radius = _board.GetRadiusAtIndex(startingRingIndex * 4);
		float posX = Mathf.Cos(_angle) * radius;
		float posY = Mathf.Sin(_angle) * radius;
		transform.position = new Vector3(posX, posY, transform.position.z);
		_angle += angleUpdateSpeed;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = default(RaycastHit);
		// Every frame the cursor's ray, up to 100 units long, hits this collider, a new OnHit
		// coroutine starts.
		if (Physics.Raycast(ray, out hit, 100))
		{
			if (hit.collider == gameObject.collider)
			{
				StartCoroutine(OnHit());
			}
		}
	}
	
	public IEnumerator IntroAnimation()
	{
		// While _growTime is below waitTime, the lerp factor is negative and clamps to 0, so the
		// note holds at 0.1 until the wait ends.
		while (_growTime - waitTime <= growTime)
		{
			transform.localScale = Vector3.Lerp(new Vector3(0.1f, 0.1f, 0.1f), _startScale, (_growTime - waitTime) / growTime);
			if (_trailRenderer)
			{
				// The trail width follows the note at ten times its x scale.
				_trailRenderer.startWidth = transform.localScale.x * 10;
			}
			_growTime += Time.deltaTime;
			yield return null;
		}
	}
	
	public IEnumerator ScaleNote()
	{
		while (true)
		{
			AnimationOut();
			yield return null;
		}
	}
	
	public virtual void AnimationOut()
	{
		// As position falls toward 0, the scale moves from the start scale toward maxScale.
		float remaining = 1 - position;
		transform.localScale = Vector3.Lerp(_startScale, maxScale, remaining);
	}
	
	public virtual void LateUpdate()
	{
		if (!renderer.enabled)
		{
			return;
		}
		// Target sixteenth: ring 1 in measure 2 with 16 per measure gives 4 + 16 = 20.
		sampleDistance = _metronome.GetSampleDistanceToSixteenth(startingRingIndex * 4 + (_intro.currentMeasure - 1) * _metronome.sixteenthsPerMeasure);
	}
	
	public IEnumerator OnHit()
	{
		GameObject.Destroy(_trail);
		// Waiting one frame lets the trail's destruction take effect before the grade is sent.
		yield return null;
		// Only the size of the distance counts, so early and late hits are graded alike.
		float checkDistance = Mathf.Abs(sampleDistance);
		if (checkDistance <= _SampleTimeRangePerfect)
		{
			hitType = HIT_TYPE.PERFECT;
			SendMessageUpwards("NoteHit", this);
		}
		else if (checkDistance <= _SampleTimeRange)
		{
			hitType = HIT_TYPE.NICE;
			SendMessageUpwards("NoteHit", this);
		}
		else
		{
			hitType = HIT_TYPE.MISS;
			SendMessageUpwards("NoteHit", this);
		}
	}
	
	public virtual float position
	{
		get
		{
			// Sample distance as a fraction of a measure, also stored in the public field p.
			p = UnityBuiltins.parseFloat(sampleDistance) / _metronome.samplesPerMeasure;
			return p;
		}
	}
}
