/*
 * Waits until the metronome reaches a note's spawn window, then asks its parents to spawn the
 * note. Start fixes a range of sixteenths that ends at the note's measure and beat. Animate polls
 * position each frame and sends SpawnNote up the hierarchy once position is no longer negative. In
 * the editor, gizmos show the start and end angles and the arc between them on the board ring for
 * this beat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NoteSpawner : MusicElement
{
	private Vector2			maxScale			= new Vector2 (20, 20);
	public int				sampleDistance;
	public float			startingAngle;
	public float			endingAngle;
	public float			radius;
	public NOTE_DIRECTION	direction			= NOTE_DIRECTION.CW;
	
	public bool				dirty;
	public bool				hidden;
	
	private Vector2			_neutralScale		= Vector2.zero;
	private float			_endSixteenth;
	private float			_startSixteenth;
	private float			_totalSixteenths;
	private float			_beatLength;
	private float			_expandAnimationStart;
	private float			_noteAnimationEnd;
	private float			_SampleTimeRangePerfect;
	private float			_SampleTimeRange;
	private float			_scalarSixteenthLength;

	private	bool			_autoPlay;
	private float			_autoPlayRange;

	public static new bool 	first 				= true;
	
	public override void Awake ()
	{
		radius				= 95f;
	}


	public override void Start ()
	{
		base.Start ();
		
		// With measure 3, 16 sixteenths per measure, beat 2 and a 5-ring board, end is 50 and
		// start is 50 - 16 = 34: four sixteenths per ring beyond the first.
		_endSixteenth = (this.measure * metronome.sixteenthsPerMeasure) + beat;
		_startSixteenth = _endSixteenth - ((board.ringCount - 1) * 4);
		_totalSixteenths = _endSixteenth - _startSixteenth;
	}

	public override IEnumerator Animate ()
	{
		while (position < 0) 
		{ 
			yield return null;
		}
		
		SendMessageUpwards ("SpawnNote", this);
	}
	
	public override float position
	{
		get
		{
			// Both ends are truncated to int before the metronome lookup.
			return metronome.GetSixteenthPercent((int) _startSixteenth, (int) _endSixteenth);
		}
	}
	
	public override void OnDrawGizmos()
	{
		if (hidden == false && board != null)
		{
			Vector3 start			= new Vector3(Mathf.Cos(startingAngle), Mathf.Sin(startingAngle), 0);
			Vector3 end				= new Vector3(Mathf.Cos(endingAngle), Mathf.Sin(endingAngle), 0);
			
			Ray ray_start			= new Ray(Vector3.zero, start);
			Ray ray_end				= new Ray(Vector3.zero, end);
			
			float dist				= board.GetRadiusAtIndex(beat);
			start					= ray_start.GetPoint(dist);
			end						= ray_end.GetPoint(dist);
			
			float step				= 0.15f;
			
			Color color_start		= new Color(0, 0.3f, 0.3f);
			Color color_end			= new Color(0, 1, 1);
			
			Gizmos.color			= color_start;
			Gizmos.DrawSphere(start, 25);
			
			Gizmos.color			= color_end;
			Gizmos.DrawSphere(end, 40);
			
			float angleStart		= startingAngle;
			float angleEnd			= endingAngle;
			
			Vector3 posStart		= start;
			Vector3 posEnd			= end;
			
			// The loop only counts upward, so clockwise notes walk from endingAngle to
			// startingAngle. If the first angle is the larger one, no steps run and only the
			// closing line is drawn.
			if (direction == NOTE_DIRECTION.CW)
			{
				angleStart			= endingAngle;
				angleEnd			= startingAngle;
				
				posStart			= end;
				posEnd				= start;
			}
			
			Vector3 prev			= posStart;
			
			for (float a = angleStart; a <= angleEnd; a += step)
			{
				float x				= Mathf.Cos(a) * dist;
				float y				= Mathf.Sin(a) * dist;
				
				Vector3 pos			= new Vector3(x, y, 0);
				
				Gizmos.DrawLine(prev, pos);
				prev				= pos;
				
				// The colour is set after each segment, so it applies to the next one and fades
				// from the dark start colour toward the bright end colour.
				Gizmos.color		= Color.Lerp(color_start, color_end, Mathf.Abs((a - startingAngle) / (endingAngle - startingAngle)));
			}
			
			Gizmos.DrawLine(prev, posEnd);
		}
	}
}
