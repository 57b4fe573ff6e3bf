/*
 * Keeps a four-corner mesh on the object's MeshFilter in step with its settings. Awake and each
 * setter of size, colors and uvOffset rebuild the whole mesh from the three stored values, and
 * SetColor goes through the colors setter. The mesh lies in the object's x-y plane, centred on its
 * origin.
 */
using UnityEngine;
using System;


/// <summary>
/// A flat rectangle of the given size, centred on the object, with a colour at each corner. The
/// corners run bottom left, bottom right, top right, top left.
/// </summary>
[Serializable]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class Quad : MonoBehaviour
{
	[SerializeField] private	Vector2				_size						= Vector2.one;
	[SerializeField] private	Vector2				_uvOffset					= Vector2.zero;
	[SerializeField] private	Color[]				_colors						= new Color[] { Color.white, Color.white, Color.white, Color.white };
	private						Mesh				_mesh;
	
	
	public virtual void Awake ()
	{
		_draw ();
	}
	
	
	public virtual void SetColor (Color color)
	{
		colors						= new Color[] { color, color, color, color };
	}
	
	
	public virtual Vector2 size
	{
		get
		{
			return _size;
		}
		
		set
		{
			_size					= value;
			_draw ();
		}
	}
	
	
	public virtual Color[] colors
	{
		get
		{
			return _colors;
		}
		
		set
		{
			_colors					= value;
			_draw ();
		}
	}
	
	
	public virtual Vector2 uvOffset
	{
		get
		{
			return _uvOffset;
		}
		
		set
		{
			_uvOffset				= value;
			_draw ();
		}
	}
	
	
	private void _draw()
	{
		MeshFilter		meshFilter	= (MeshFilter) GetComponent(typeof(MeshFilter));
		
		// A new mesh is made when the filter holds none, or holds one this component did not make,
		// so a mesh from elsewhere is never cleared.
		if (meshFilter.sharedMesh == null || meshFilter.sharedMesh != _mesh)
		{
			meshFilter.sharedMesh	= new Mesh();
		}
		
		_mesh						= meshFilter.sharedMesh;
		_mesh.Clear ();
		
		float			x			= _size.x * 0.5f;
		float			y			= _size.y * 0.5f;
		
		_mesh.vertices				= new Vector3[] { new Vector3(-x, -y, 0), new Vector3(x, -y, 0), new Vector3(x, y, 0), new Vector3(-x, y, 0) };
		_mesh.uv					= new Vector2[] { _uv(0, 0), _uv(1, 0), _uv(1, 1), _uv(0, 1) };
		// Seen from -z, where the normals face, triangles 0-2-1 and 0-3-2 both run clockwise. For
		// example, size 2 × 1 gives corners (-1, -0.5) to (1, 0.5).
		_mesh.triangles				= new int[] { 0, 2, 1, 0, 3, 2 };
		_mesh.normals				= new Vector3[] { Vector3.back, Vector3.back, Vector3.back, Vector3.back };
		// Needs four colours, one per corner in vertex order.
		_mesh.colors				= _colors;
	}
	
	
	private Vector2 _uv(float u, float v)
	{
		// The offset shifts the whole 0–1 square, so an offset of (0.5, 0) gives u from 0.5 to
		// 1.5.
		return new Vector2(_uvOffset.x + u, _uvOffset.y + v);
	}
}
