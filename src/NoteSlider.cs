/*
 * Draws a curved band between two points on the board as a mesh. Setting angleStart or angleEnd
 * turns the angle into a cached point on the board ring for beat or beatEnd. curvature is the
 * arc's height over the straight line between those points, and the radius getter and _resetCenter
 * derive from it the circle through both. Every Update recomputes the centre and rebuilds the
 * mesh, so a curvature change shows at once. A changed board or beat needs UpdatePositions to
 * refresh the cached points.
 */
using UnityEngine;
using System;

[Serializable]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
public class NoteSlider : MusicElement
{
	/// <summary>
	/// Arc height over the chord between the endpoints; its sign picks the side of the chord the
	/// centre lies on.
	/// </summary>
	[SerializeField] private            float               _curvature;
    public              int                 beatEnd;
    [SerializeField] private            float               _angleStart;
    [SerializeField] private            float               _angleEnd;
    private                             Vector3             _positionStart;
    private                             Vector3             _positionEnd;
    private                             Vector3             _positionCenter;

    private                             NoteSliderSection[] _sections;
    
    /// <summary>
    /// Band width in world units, split evenly on either side of the arc.
    /// </summary>
    private                             float               _thickness              = 300;

    private                             Mesh                _mesh;
    private                             MeshFilter          _meshFilter;

    private                             int                 _vertexCount            = 30;
    private                             float               _angle;
    
    public static                       new bool            first = true;

    private                             bool                _noteActive             = false;
    private                             float               _length;
    /// <summary>
    /// Each end cap spans _capSize units of _length and takes _textureCapRatio of the texture's U
    /// range.
    /// </summary>
    private                             float               _capSize                = 20f;
    private                             float               _textureCapRatio        = 0.25f;

	public override void Awake()
	{
		Initialize();
	}


	public override void Initialize()
	{
        _meshFilter = (MeshFilter) GetComponent(typeof(MeshFilter));
        // The slider drops whatever mesh the filter holds and makes its own. DestroyImmediate is
        // used because Destroy is not allowed in edit mode, where this component also runs.
        DestroyImmediate(_meshFilter.sharedMesh);
        _meshFilter.sharedMesh = new Mesh();
        _mesh = _meshFilter.sharedMesh;
	}
	

	public override void Start ()
	{
		base.Start ();
		// Done once per instance: the object is tagged "Glowing", and the loaded material is
		// coloured from level's primary and secondary colours.
		if (_noteActive == false)
		{
			_noteActive			= true;
			gameObject.tag 		= "Glowing";
			renderer.material	= (Material) Resources.Load("materials/NoteSliderActive");
			renderer.material.SetColor("_Color", level.primaryColor);
			renderer.material.SetColor("_SecondColor", level.secondaryColor);
		}
	}


    public override void Update()
    {
        // The centre comes first because _draw reads _positionCenter.
        _resetCenter();
        _draw();
    }



    private Vector3 _UpdatePosition (float value, int positionBeat)
	{
		// Without a board the point stays at the origin. The ring radius comes from positionBeat,
		// but z always uses this.beat, so both endpoints share z = -beat - 10; beat 4 gives z -14.
		Vector3 position = new Vector3();
		
		if (board != null)
		{
			// radius at position beat
			float   radius  = board.GetRadiusAtIndex( positionBeat );
			
			// x and y
			float   x       = Mathf.Cos( value ) * radius;
			float   y       = Mathf.Sin( value ) * radius;

            position        = new Vector3(x, y, -(float)beat - 10.0f);
		}
		
		return position;
	}





	private float _evaluateAngle (float value)
	{
        float   pi2                                     = Mathf.PI * 2.0f;
		
		// Angles are not wrapped: anything above 2π becomes 0 and anything below 0 becomes 2π, so
		// 7 gives 0 and -0.5 gives 2π. A NaN fails the first test and also becomes 0.
		if (value <= pi2)                               {   }
		else                                            {   value = 0;  }
		
		if (value >= 0)                                 {   }
		else                                            {   value = pi2;    }
		
		return value;
	}

    private void _draw()
    {
        _sections               = new NoteSliderSection[_vertexCount + 1];

        // distance from line
        float                   distanceInner           = radius - (_thickness / 2.0f);
        float                   distanceOuter           = radius + (_thickness / 2.0f);

        // create sections
        Vector3                 p;
        p                       = new Vector3();

        // Because the centre sits radius - curvature from the chord midpoint, centre +
        // normalStart·radius is the chord midpoint moved curvature units along normalStart, which
        // is the arc's apex. The end directions times radius land on the endpoints. With negative
        // curvature, both the sign flip and the negative radius cancel out, so this holds for
        // either sign.
        Vector3                 normalStart             = Vector3.Cross(positionStart - positionEnd, Vector3.forward);
        normalStart.Normalize();

        Vector3                 normalStartCenter       = Mathf.Sign(curvature) * (positionStart - _positionCenter);
        normalStartCenter.Normalize();

        Vector3                 normalEndCenter         = Mathf.Sign(curvature) * (positionEnd - _positionCenter);
        normalEndCenter.Normalize();


        // The angle from the apex direction to the end direction is half the angle the arc spans
        // at the centre, so doubling it gives the full span; a half-circle gives π. _length is
        // that span divided by 6.28 and scaled by radius, and it only drives the UV layout.
        _angle = 2.0f * Mathf.Acos(Vector3.Dot(normalEndCenter, normalStart));
        _length = _angle / 6.28f * radius;


        for (int i = 0; i <= _vertexCount; i++)
        {
            NoteSliderSection section   = new NoteSliderSection();

            float                   a   = (float)i / _vertexCount;

            if (a < 0.5f)
            {
                // Splitting the slerp at the apex makes the band pass through it. A single slerp
                // from start to end would take the shorter way round and put arcs wider than a
                // half-circle on the wrong side. With 30 steps, i = 15 gives a = 0.5, and both
                // halves meet at normalStart.
                p   = Vector3.Slerp(normalStartCenter, normalStart, 2.0f * a);
            }
            else
            {
                p = Vector3.Slerp(normalStart, normalEndCenter, (a - 0.5f) * 2.0f);
            }

            section.inner   = _positionCenter + p * distanceInner;
            section.outer   = _positionCenter + p * distanceOuter;
            
            _sections[i]    = section;
        }

        _redrawMesh();
    }





    private void _redrawMesh()
    {
        if (_mesh != null)
        {
            _mesh.Clear();
        }
        else
        {
            Initialize();
        }

        Vector3[]               vertices    = new Vector3[_sections.Length * 2];
        Vector2[]               uv          = new Vector2[_sections.Length * 2];
        Vector3[]               normals     = new Vector3[_sections.Length * 2];
        
        NoteSliderSection       lastSection = _sections[0];
        NoteSliderSection       section     = _sections[0];
        
        Matrix4x4               localMatrix = transform.worldToLocalMatrix;
        
        for (int i = 0; i < _sections.Length; i++)
        {
            lastSection         = section;
            section             = _sections[i];
            
            float               offsetU     = 0;    // offset for UV wrapping
			// U runs from 0 to 0.25 over the first 20 units of _length, from 0.25 to 0.75 over the
			// middle, and from 0.75 to 1 over the last 20, so each cap keeps a fixed width however
			// long the slider is. With _length 100, lengthI 10 gives 0.125, 50 gives 0.5 and 90
			// gives 0.875. The middle branch is reached only when _length is at least 40.
			float       normalizedI = Mathf.Clamp01((float)i / (_sections.Length - 1));
            float       lengthI     = normalizedI * _length;            

            if (lengthI < _capSize)
            {
                offsetU             = (lengthI / _capSize) * _textureCapRatio;
            }
            else if (lengthI > _length - _capSize)
            {
                offsetU             = (1 - (_length - lengthI) / _capSize) * _textureCapRatio + (1 - _textureCapRatio);
            }
            else
            {
                offsetU             = Mathf.Lerp(_textureCapRatio, 1f - _textureCapRatio, (lengthI - _capSize) / (_length - 2f * _capSize));
            }



            Vector3     normal      = Vector3.forward;
            
            // Vertex 2i lies on the inner edge and 2i+1 on the outer edge. Section points are in
            // world space and are moved into local space here.
            vertices[i * 2 + 0]     = localMatrix.MultiplyPoint(section.inner);
            vertices[i * 2 + 1]     = localMatrix.MultiplyPoint(section.outer);
            
            normals[i * 2 + 0]      = localMatrix.MultiplyVector(normal);
            normals[i * 2 + 1]      = localMatrix.MultiplyVector(normal);
            
            uv[i * 2 + 0]           = new Vector2(offsetU, 0);
            uv[i * 2 + 1]           = new Vector2(offsetU, 1);
        }
        
        // With 31 sections this makes 30 quads and 180 indices.
        int[]                   triangles = new int[(_sections.Length - 1) * 2 * 3];
        
        for (int i = 0; i < triangles.Length / 6; i++)
        {
            triangles[i * 6 + 0] = i * 2;
            triangles[i * 6 + 1] = i * 2 + 1;
            triangles[i * 6 + 2] = i * 2 + 2;
            triangles[i * 6 + 3] = i * 2 + 2;
            triangles[i * 6 + 4] = i * 2 + 1;
            triangles[i * 6 + 5] = i * 2 + 3;
        }
        
        _mesh.vertices          = vertices;
        _mesh.uv                = uv;
        _mesh.triangles         = triangles;
        _mesh.normals           = normals;
    }

    public override void OnDrawGizmos ()
    {
        Gizmos.DrawSphere(positionCenter, 10.0f);
    }
    

    private void _resetCenter()
    {
        // The centre lies radius - curvature from the chord midpoint, perpendicular to the chord.
        // With a chord of 200 and curvature 50, radius is 125 and the centre sits 75 from the
        // midpoint (75² + 100² = 125²).
        Vector3                 offset  = Vector3.Cross(positionEnd - positionStart, Vector3.forward);

        offset.Normalize();
        offset                          *= radius - curvature;

        Vector3                 position= Vector3.Lerp(positionStart, positionEnd, 0.5f);

        _positionCenter                 = position + offset;
    }




	
    public override void UpdatePositions ()
	{
		// Passing each angle back through its setter recomputes the cached endpoint from the
		// current board radius and beats. Apart from the range handling in _evaluateAngle, the
		// angle itself stays the same.
		float                   angle_start     = angleStart;
		float                   angle_end       = angleEnd;
		
		angleStart              = angle_start;
		angleEnd                = angle_end;
	}




	
	public override float radius
	{
		get
		{
			float               lineDistance    = Vector3.Distance(_positionStart, _positionEnd) / 2.0f;

			// This is the radius of the circle through both endpoints whose arc rises curvature
			// above the chord: (curvature² + halfChord²) / (2·curvature). It is negative when
			// curvature is negative.
			return (curvature * curvature + lineDistance * lineDistance) / (2.0f * curvature);
		}
	}


	public override float curvature
	{
		get
		{
			return _curvature;
		}
		
		set
		{
			// Clamped to ±1000. Zero becomes 0.01, so the radius getter doesn't divide by zero for
			// values set here.
			if (value <= 1000)                          {   }   // upper bounds
			else                                        {   value = 1000;  }
			
			if (value >= -1000)                         {   }   // lower bounds
			else                                        {   value = -1000;   }
			
			// straight line at 0?
			if (value == 0)                             {   value = 0.01f; }
			
			_curvature                                  = value;
		}
	}



    public override float angleStart
    {
        get
        {
            return _angleStart;
        }
        
        set
        {
            value                       = _evaluateAngle (value);
            
            _angleStart                 = value;
            _positionStart              = _UpdatePosition (value, this.beat);
        }
    }
    
    public override float angleEnd
    {
        get
        {
            return _angleEnd;
        }
        
        set
        {
            value                       = _evaluateAngle (value);
            
            _angleEnd                   = value;
            _positionEnd                = _UpdatePosition (value, this.beatEnd);
        }
    }



    public override Vector3 positionStart
    {
        get
        {
            return _positionStart;
        }
    }
    

    public override Vector3 positionEnd
    {
        get
        {
            return _positionEnd;
        }
    }


    public override Vector3 positionCenter
    {
        get
        {
            return _positionCenter;
        }
    }
}




[System.Serializable]

public class NoteSliderOld : MonoBehaviour {

	
	
	public virtual void Main () {
		
	}
}
