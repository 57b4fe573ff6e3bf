/*
 * Builds a flat ring mesh around the object's world position in the XY plane and keeps it in the
 * MeshFilter's shared mesh. The radius, vertexCount, thickness, tint and alpha setters only store
 * a value and set _viewDirty. Update rebuilds on the next frame when that flag or liveUpdate is
 * set, while Awake, Start, OnEnable and ForceRedraw rebuild at once. Each rebuild runs _draw,
 * which fills _sections with inner and outer world points, then _redrawMesh, which turns them into
 * a local-space triangle strip and clears the flag.
 */
using UnityEngine;
using System;

[System.Serializable]
public class DrawCircleSection
{
	public Vector3		inner;
	public Vector3		outer;
}





[Serializable]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class DrawCircle : MonoBehaviour
{
	public  bool				uniqueMaterial;
	
	[SerializeField] private	float				_radius						= 10;
	[SerializeField] private	float				_thickness					= .3f;      // thickness in world units
	/// <summary>
	/// Awake draws with this default; Start then derives the count from the radius.
	/// </summary>
	private						int					_vertexCount				= 20;       // points around circumference
	private						float				_alpha						= 1;
	private						float				_tint						= 1;
	private						Color				_color						= new Color (1, 1, 1, 1);
	private                     MeshFilter          _meshFilter;
	[SerializeField] private	Mesh 				_mesh;
	private 					Material			_material;
	private						DrawCircleSection[]	_sections;
	private						bool				_viewDirty					= false;
	
	public						bool				liveUpdate					= false;
	
	
	public virtual void Awake ()
	{
        Initialize();
        _draw();
	}
	

	public virtual void Initialize()
	{
        _meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));

        // A mesh already on the filter is reused, and a new one is made only when it is missing or
        // destroyed, since Unity compares destroyed objects equal to null.
        if (_meshFilter.sharedMesh == null)
        {
            _meshFilter.sharedMesh = new Mesh();
        }

		_mesh	    = _meshFilter.sharedMesh;
	}
	
	
	public virtual void Start ()
	{
		DontDestroyOnLoad (_mesh);
		DontDestroyOnLoad (_material);

		radius = _radius;
       	_draw ();
	}
	
	
	public virtual void OnDisable ()
	{
        // After Destroy, _mesh compares equal to null, so the next rebuild goes through Initialize
        // and gets a fresh mesh.
        if (Application.isPlaying)
        {
		    Destroy (_mesh);
        }
	}
	

	public virtual void OnEnable ()
	{
		_draw ();
	}

	
	public virtual void ForceRedraw()
	{
		_draw ();
	}
	
	
	public virtual void Update()
	{
		if (liveUpdate == true || _viewDirty == true)
		{
			_draw ();
		}
	}
	
	
	public virtual void SetRadius (float value)
	{
		radius = value;
	}
	
	
	public virtual Material material
	{
		get
		{
			return gameObject.renderer.sharedMaterial;
		}
	}


	public virtual float radius
	{
		get
		{
			return _radius;
		}
		
		set
		{
			// Negative radii become zero. Mathf.Lerp clamps its fraction to 0..1, so the count
			// runs from 25 at radius 0 to 75 at radius 1000 and above: radius 10 gives (int)25.5 =
			// 25, and radius 500 gives 50.
			_radius                     = Mathf.Max (0, value);
			
			int             count       = (int)Mathf.Lerp (25, 75, _radius / 1000);
			
			if (count < 10)             {   count = 10;   }
			
			if (count > 75)             {   count = 75;   }
			
			vertexCount                 = count;
		}
	}
	
	
	public virtual int vertexCount
	{
		get
		{
			return _vertexCount;
		}
		
		set
		{
			if (value <= 3)             {   value = 3;  }
			
			_vertexCount    = value;
			// Setting the count also reallocates _sections as _vertexCount + 1 entries.
			_sections       = new DrawCircleSection[_vertexCount + 1];
			
			_viewDirty      = true;
		}
	}
	
	public virtual float thickness
	{
		get
		{
			return _thickness;
		}
		
		set
		{
			if (value <= 0.01f)             {   value = 0.01f;  }
			
			_thickness          = value;
			
			_viewDirty          = true;
		}
	}
	
	public virtual float tint
	{
		get
		{
			return _tint;
		}
		
		set
		{
			_tint               = value;
			_viewDirty          = true;
		}
	}
	

	public virtual float alpha
	{
		get
		{
			return _alpha;
		}
		
		set
		{
			_alpha				= value;
			_color.a			= value;
			
			_viewDirty          = true;
		}
	}
	
	
	private void _draw()
	{
        _sections               = new DrawCircleSection[_vertexCount + 1];

		// Ring edges sit half the thickness inside and outside the radius: radius 10 and thickness
		// 0.3 give 9.85 and 10.15.
		float radius			= _radius;
		
		// angle of start
		float angle				= 0.0f;
		
		// step of angle
		float step				= 6.28f / _vertexCount;
		
		// distance from circle
		float distInner			= radius - ((_thickness) * 0.5f);
		float distOuter			= radius + ((_thickness) * 0.5f);

		// create sections
		for (int i = 0; i < _vertexCount; i++)
		{
			DrawCircleSection	section		= new DrawCircleSection();
			
			// Taking x from sine and y from cosine puts section 0 straight above the centre, and
			// later sections move toward +X.
			float xIn			= transform.position.x + Mathf.Sin(angle) * distInner;
			float yIn			= transform.position.y + Mathf.Cos(angle) * distInner;
			section.inner		= new Vector3 (xIn, yIn, gameObject.transform.position.z);
			
			float xOut			= transform.position.x + Mathf.Sin(angle) * distOuter;
			float yOut			= transform.position.y + Mathf.Cos(angle) * distOuter;
			section.outer		= new Vector3 (xOut, yOut, gameObject.transform.position.z);
			
			_sections[i]		= section;
			
			if (i == 0)
			{
				// Section 0 also fills the extra last slot, so the final quad joins back to the
				// first and the ring has no gap.
				_sections[_vertexCount] = section;
			}
			
			angle					+= step;
		}
		
		_redrawMesh ();
	}
	
	
	private void _redrawMesh()
	{
		if (_mesh != null)
		{
			// Clearing first drops the old triangle list, so assigning a vertex array of another
			// length leaves no indices pointing past it.
			_mesh.Clear ();
		}
		else
		{
			Initialize();
		}
		
		Vector3[]		vertices	= new Vector3[_sections.Length * 2];
		Vector2[]		uv 			= new Vector2[_sections.Length * 2];
		Vector3[]		normals		= new Vector3[_sections.Length * 2];
		Color[]			colors		= new Color[_sections.Length * 2];
		DrawCircleSection	last	= _sections[0];
		DrawCircleSection	section	= _sections[0];
		
		// Sections are in world coordinates, but the mesh is drawn in local space, so every point
		// and normal goes through worldToLocalMatrix.
		Matrix4x4		local		= transform.worldToLocalMatrix;
		
		// generate mesh
		for (int i = 0; i < _sections.Length; i++)
		{
			last					= section;
			section					= _sections[i];
			
			float 		offsetU		= 0;
			Vector3		normal		= new Vector3 ();
			
			if (i != 0)
			{
				normal				= Vector3.forward;
			}
			
			vertices[i * 2 + 0]		= local.MultiplyPoint(section.inner);
			vertices[i * 2 + 1]		= local.MultiplyPoint(section.outer);
			
			normals[i * 2 + 0]		= local.MultiplyVector(normal);
			normals[i * 2 + 1]		= local.MultiplyVector(normal);
			
			uv[i * 2 + 0]			= new Vector2(offsetU, 0);
			uv[i * 2 + 1]			= new Vector2(offsetU, 1);
			
			colors[i * 2 + 0]		= _color;
			colors[i * 2 + 1]		= _color;
		}
		
		// One quad of two triangles per pair of neighbouring sections, and quad i uses vertices 2i
		// to 2i+3 (inner, outer, next inner, next outer). With _vertexCount 20 there are 21
		// sections, 42 vertices, 20 quads and 120 indices.
		int[]			triangles = new int[(_sections.Length - 1) * 2 * 3];
		
		for (int i = 0; i < triangles.Length / 6; i++)
		{
			triangles[i * 6 + 0]	= i * 2;
			triangles[i * 6 + 1]	= i * 2 + 1;
			triangles[i * 6 + 2]	= i * 2 + 2;
			triangles[i * 6 + 3]	= i * 2 + 2;
			triangles[i * 6 + 4]	= i * 2 + 1;
			triangles[i * 6 + 5]	= i * 2 + 3;
		}
		
		_mesh.vertices				= vertices;
		_mesh.uv					= uv;
		_mesh.triangles				= triangles;
		_mesh.normals				= normals;
		_mesh.colors				= colors;
        
		_viewDirty					= false;
	}
}
