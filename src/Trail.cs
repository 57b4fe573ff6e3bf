/*
 * Leaves a ribbon behind the object. Each LateUpdate records the position in a list of timed
 * points, drops points older than time seconds and rebuilds a mesh strip through the points that
 * remain. The newest point follows the object until it is minVertexDistance from the point before
 * it; it is then frozen, and a new point starts on the next frame. Width and colour are blended
 * along the list from the oldest point to the newest.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


[System.Serializable]
internal class						TrailPoint
{
	/// <summary>
	/// For the newest point this is refreshed every frame while it still follows the object.
	/// </summary>
	public float					time;			// time of origin
	public Vector3					position;
	public						TrailPoint (Vector3 position, float time)
	{
		this.position			= position;
		this.time				= time;
	}
}


[System.Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class Trail : MonoBehaviour
{
	public float				time			= 0;
	public float				startWidth;
	public float				endWidth;
	public float				minVertexDistance;
	/// <summary>
	/// Only colors[0] and colors[1] are read: colors[1] is used at the oldest end, blending toward
	/// colors[0] at the newest.
	/// </summary>
	public Color[]				colors			= new Color[5];
	private List<TrailPoint>	_points			= new List<TrailPoint>();
	private Mesh				_mesh;
	private MeshFilter			_meshFilter;
	private bool				_createNew;
	

	public virtual void Awake ()
	{
		Initialize ();
	}
	

	public virtual void Initialize()
	{
		_meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
		_meshFilter.sharedMesh = new Mesh();
		_mesh = _meshFilter.sharedMesh;
	}


	public virtual void Clear()
	{
		// The next LateUpdate reseeds the list with two points at the current position.
		_points.Clear();
	}


	public virtual void LateUpdate ()
	{
		// LateUpdate runs after every Update, so it sees where the object ends the frame.
		Vector3			position			= transform.position;
		
		if (_points.Count == 0)
		{
			// Two points are seeded so there is always a second-to-last point to measure distance
			// from.
			_points.Add(new TrailPoint(position, Time.time));
			_points.Add(new TrailPoint(position, Time.time));
		}
		
		if (_createNew)
		{
			_points.Add(new TrailPoint(position, Time.time));
			_createNew	= false;
		}
		else
		{
			_points[_points.Count - 1].position = position;
			_points[_points.Count - 1].time		= Time.time;
		}
		
		Vector3			secondToLast		= _points[_points.Count -2].position;
		
		if (Vector3.Distance(secondToLast, position) < minVertexDistance)
		{
		}
		else
		{
			_createNew						= true;
		}
		
		// Points older than time seconds are dropped from the oldest end, keeping the last two.
		while (_points.Count > 2 && Time.time - _points[0].time > time)
		{
			// With time at 0, every point stamped on an earlier frame is removed, leaving only the
			// last two.
			_points.RemoveAt(0);
		}
		
		_draw ();
	}



	private void _draw()
	{
		_mesh.Clear();
		
		if (_points.Count > 1)
		{
			Vector3[] vertices = new Vector3[_points.Count * 2];
			Vector2[] uv = new Vector2[_points.Count * 2];
			Color[] vColors = new Color[_points.Count * 2];
			
			Matrix4x4 localMatrix = transform.worldToLocalMatrix;
			
			for (int i = 0; i < _points.Count - 1; i++)
			{
				// percent is i / Count and never reaches 1. With 4 points the segments get 0, 0.25
				// and 0.5, and the last point reuses 0.5; the oldest point gets endWidth.
				float percent	= (float)i / _points.Count;
				// Vertices are offsets from the object's current position and are not transformed
				// by its rotation or scale.
				Vector3 from	= _points[i].position     - transform.position;
				Vector3 to		= _points[i + 1].position - transform.position;
				Vector3 dir		= to - from;
				Vector3 camera	= Vector3.back;
				float width		= Mathf.Lerp(endWidth, startWidth, percent) / 2.0f;
				
				// Crossing Vector3.back with the segment gives its sideways direction in the XY
				// plane, scaled to half the width on each side. A zero-length segment, as right
				// after seeding, normalizes to zero and collapses that vertex pair onto the point.
				Vector3 normal	= Vector3.Cross(camera, dir);
				normal.Normalize();
				normal *= width;
				
				vertices[i * 2]		= from + normal;
				vertices[i * 2 + 1]	= from - normal;
				
				uv[i * 2]			= new Vector2(0, percent);
				uv[i * 2 + 1]		= new Vector2(1, percent);
				
				Color vColor		= Color.Lerp(colors[1], colors[0], percent);
				vColors[i * 2]		= vColor;
				vColors[i * 2 + 1]	= vColor;
				
				// The last point has no segment after it, so it is filled here from the final
				// segment's normal and percent, and the i++ ends the loop.
				if (i + 2 == _points.Count)
				{
					i++;
					
					vertices[i * 2]		= to + normal;
					vertices[i * 2 + 1]	= to - normal;
					
					uv[i * 2]			= new Vector2(0, percent);
					uv[i * 2 + 1]		= new Vector2(1, percent);
					
					vColor				= Color.Lerp(colors[1], colors[0], percent);
					vColors[i * 2]		= vColor;
					vColors[i * 2 + 1]	= vColor;
				}
			}
			
			int[] triangles = new int[(_points.Count - 1) * 2 * 3];
			
			for (int i = 0; i < triangles.Length / 6; i++)
			{
				triangles[i * 6 + 0] = i * 2;
				triangles[i * 6 + 1] = i * 2 + 1;
				triangles[i * 6 + 2] = i * 2 + 2;
				triangles[i * 6 + 3] = i * 2 + 2;
				triangles[i * 6 + 4] = i * 2 + 1;
				triangles[i * 6 + 5] = i * 2 + 3;
			}
			
			_mesh.vertices	= vertices;
			_mesh.uv		= uv;
			_mesh.triangles	= triangles;
			_mesh.colors	= vColors;
		}
	}
}
