/*
 * Base for objects placed under a Measure: Start takes the measure number from the parent Measure,
 * finds the Level instance and its MetronomeBgm, then sets _awake; the other members are
 * overridable defaults that return zero or do nothing.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class MusicElement : UnityEngine.MonoBehaviour {
	public MetronomeBgm metronome;
	public Level level;
	public int measure;
	public int beat;
	
	[SerializeField]
	private Board _board;
	public virtual Board board { get { return Board.GetInstance(); } }
	
	/// <summary>
	/// Set at the end of Start, so subclasses can tell whether metronome and measure are ready yet.
	/// </summary>
	protected bool _awake = false;
	
	public virtual void Start() {
		// The parent must carry a Measure component, or the cast result is null and the id read
		// throws.
		Measure measure = (Measure)transform.parent.GetComponent("Measure");
		this.measure = measure.id;
		level = Level.instance;
		metronome = (MetronomeBgm)level.gameObject.GetComponent("MetronomeBgm");
		_awake = true;
	}
	
	public virtual void Awake() {
	}
	
	public virtual void Initialize() {
	}
	
	public virtual void Update() {
	}
	
	public virtual void OnDrawGizmos() {
	}
	
	public virtual void UpdatePositions() {
	}
	
	public virtual System.Collections.IEnumerator Animate() {
		yield break;
	}
	
	public virtual float position { get { return 0; } }
	public virtual float radius { get { return 0; } }
	public virtual Vector3 positionStart { get { return Vector3.zero; } }
	public virtual Vector3 positionEnd { get { return Vector3.zero; } }
	public virtual Vector3 positionCenter { get { return Vector3.zero; } }
	public virtual float curvature { get { return 0; } set { } }
	public virtual float angleStart { get { return 0; } set { } }
	public virtual float angleEnd { get { return 0; } set { } }
}
