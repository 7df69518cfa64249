/*
 * Holds one stretch of ground built for a section. Activate gives it its own copy of the section's
 * generator. Generate places it after its neighbour and derives world start, end, mark, middle and
 * bounds points from the generator's output. Deactivate hands meshes, child objects and the
 * generator back to their caches. A section with no generator or zero length gets a flat span of
 * its length, and most getters expose values that are only set by Generate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public sealed class Ground : GroundNode
{
	internal Rigidbody _rigidBody; 
	internal int GeneratedGroundCount;

	[NonSerialized]
	public Section section;

	GroundGenerator _groundGenerator;
	float _width;

	Vector3 _max;
	public GroundPosition GroundPosition;
	Vector3 _middlePoint;
	Vector3 _startPoint;
	Vector3 _endPoint;
	Vector3 _geometryEndPoint;
	Vector3 _startMarkPoint;
	Vector3 _endMarkPoint;
	public int Index, RepeatIndex;

	public GroundGenerator GroundGenerator
	{
	  get { return _groundGenerator; }
	  set	
	  { 
	  	_groundGenerator = value;
	  }
	}

	public float Width
	{
		get { return _width; }
	}

	/// <summary>
	/// This is a half-open range: the ground's own x is inside it, while its end x belongs to the
	/// next ground.
	/// </summary>
	public bool ContainsPoint(float posX)
	{
		return (transform.position.x <= posX) && (_endPoint.x > posX);
	}


	public Vector3 MiddlePoint
	{
		get { return _middlePoint; }
	}

	public Vector3 ScreenMax
	{
		get { return Camera.mainCamera.WorldToScreenPoint(_max); }
	}

	public bool IsOutOfScreen
	{
		// True once the right edge of the bounds lies more than 40 pixels left of the main
		// camera's screen.
		get { return Camera.mainCamera.WorldToScreenPoint(_max).x < -40; }
	}
	
	public Vector3 StartPoint
	{
		get { return _startPoint; }
	}
	public Vector3 EndPoint
	{
		get { return _endPoint; }
	}
	public Vector3 GeometryEndPoint
	{
		get { return _geometryEndPoint; }
		internal set {_geometryEndPoint = value; }
	}

	public Vector3 StartMarkPoint
	{
		get { return _startMarkPoint; }
	}

	public Vector3 EndMarkPoint
	{
		get { return _endMarkPoint; }
	}

	public Vector3 Max
	{
		get { return _max; }
		set { _max = value; }
	}

	public void Activate(Section section)
	{
		this.section = section;
		
		if (section.GroundGenerator != null)
		{
			// Clone hands out a pooled instance, so the settings come only from CopyTo.
			_groundGenerator = section.GroundGenerator.Clone();
			section.GroundGenerator.CopyTo(_groundGenerator);
		}
		else
		{
			_groundGenerator = null;
		}
	}
    
    public void Generate(Ground neighbour, LayerObject layerObject, GroundPosition groundPosition)
    {
    	var customSection = section as CustomSection;
    	Vector3 startPoint;
    	var transform = this.transform;
    	
    	// Every position except Start needs a non-null neighbour. The ground begins at the
    	// neighbour's end x, and the height step is kept in startPoint, local to the new position.
    	if (groundPosition != GroundPosition.Start)
    	{
    		Vector3 neighbourPosition = neighbour.transform.position;
    		transform.position = new Vector3(neighbour.EndPoint.x, neighbourPosition.y, neighbourPosition.z);
    		startPoint = new Vector3(0, neighbour.EndPoint.y - neighbourPosition.y, 0);
    	}
    	else
    	{
    		transform.localPosition = new Vector3();
    		startPoint = new Vector3();
    	}

    	startPoint.x = 0;

    	if ((_groundGenerator != null) && (section.Length > 0))
    	{
			if (customSection == null)
			{
				_groundGenerator.GenerateKeyData(this, startPoint, null);
			}
			else
			{
				if (customSection.StrictedHeight)
				{
					// Generator points are later added to transform.position, so a fixed-height
					// custom section is moved back to its saved position before restoring.
					transform.position = customSection.__savedPosition;
				}
				_groundGenerator.RestoreKeyData(this, startPoint, null);
			}
    		
    		_groundGenerator.GenerateGeometry(this);
    		
    		if (layerObject.IsPlayLayer)
    		{
				_groundGenerator.GenerateMeshCollider(this);
    		}
    		else if (collider)
			{
				Stone.Util.DestroyGameObject(collider);
			}
			
    		_width = _groundGenerator.EndPoint.x;
    		
    		_startPoint = transform.position + _groundGenerator.StartPoint;
			_endPoint = transform.position + _groundGenerator.EndPoint;
			Max = Vector3.Max(_endPoint, _geometryEndPoint) + _groundGenerator.StartMax;

			if (customSection != null)
			{
				switch (groundPosition)
				{
					case GroundPosition.Start:
						int count = 0;
						Vector3 middlePoint = new Vector3();
						_groundGenerator.IterateKeyPoints(customSection.stageStartPoint.x, (ref Vector3 v, int index) =>
						{
							if (v.x > customSection.stageStartPoint.x)
							{
								count++;
								middlePoint = middlePoint + v;
							}
							return false;
						});
						// Averages, in local space, the key points past the stage start together
						// with the stage start itself. For points at x 10, 50 and 90 with a stage
						// start at 40, two points count, so the sum is divided by three.
						_middlePoint = transform.position + (middlePoint + customSection.stageStartPoint) * (1.0f / (count + 1));
						break;
					case GroundPosition.End:
						middlePoint = new Vector3();
						count = 0;
						int pointsCount = _groundGenerator.GroundPointsCount;
						// Heights are summed relative to the start height and added back
						// afterwards; the iterator returns true at the first point past the stage
						// end so iteration stops early.
						float y = startPoint.y;
						
						_groundGenerator.IterateKeyPoints(0, (ref Vector3 v, int index) =>
						{
							if (v.x > customSection.stageEndPoint.x)
							{
								return true;
							}
							var v2 = v;
							v2.y -= y;
							count++;
							middlePoint = middlePoint + v2;
							return false;
						});	
						// Average of the key points up to the stage end plus the end mark itself,
						// hence count + 1.
						_middlePoint = transform.position + (middlePoint + customSection.stageEndPoint) * (1.0f / (count + 1));
						_middlePoint.y += y;
						break;
					default:
						_middlePoint = (_startPoint + _endPoint) * 0.5f;
						break;
				}
				
				_startMarkPoint = transform.position + customSection.stageStartPoint;
				_endMarkPoint = transform.position + _groundGenerator.StartPoint + customSection.stageEndPoint;
			}
			else
			{
				_startMarkPoint = _startPoint;
				_middlePoint = (_startPoint + _endPoint) * 0.5f;
				// Works out to _endPoint.
				_endMarkPoint = transform.position + (_endPoint - transform.position);
			}
    	}
    	else
    	{
    		// With no generator or an empty section, rendered children and any collider are
    		// dropped and a flat span of section.Length is laid out.
    		GroundGenerator.ClearAll(this);
    		var collider = this.collider;
    		if (collider)
    		{
    			Stone.Util.DestroyGameObject(collider);
    		}
    		_width = section.Length;
			_startPoint = transform.position;
			_endPoint = _startPoint;
			_endPoint.x += _width;
			_geometryEndPoint = _endPoint;
			Max = _endPoint;

			_startMarkPoint = _startPoint;
			_middlePoint = (_startPoint + _endPoint) * 0.5f;
			_endMarkPoint = _endPoint;
    	}

    	// Runs after both branches, spawning at the ground's world x and skipping null entries.
    	if (section.staticSpawners != null)
	    {
	    	foreach (var spawner in section.staticSpawners)
	    	{
	    		if (spawner != null)
	    		{
	    			spawner.Spawn(this, transform.position.x, 0f);
	    		}
	    	}
	    }
    }
    
    public void GetGroundLocalPositionAndNormalAt(float localPosX, ref Vector3 position, ref Vector3 normal)
    {
    	if (_groundGenerator != null)
    	{
    		_groundGenerator.GetGroundPositionAndNormalAt(localPosX, ref position, ref normal);
    	}
    	else
    	{
    		position.x = localPosX;
			position.y = 0;
			position.z = 0;
    		normal = Vector3.up;
    	}
    }

    public void IterateGroundPoints(float xMinPos, StructIterator<Vector3> iterator)
    {
    	if (_groundGenerator != null)
    	{
			_groundGenerator.IterateGroundPoints(xMinPos, iterator);
    	}
    	else
    	{
    		// The flat span yields its start only when xMinPos is not past it, then always its
    		// end; the iterator's return values are ignored.
    		var v = new Vector3();
    		if (xMinPos <= 0)
    		{
    			iterator.Invoke(ref v, 0);
    		}
			v = new Vector3(_width, 0, 0);
			iterator.Invoke(ref v, 1);
    	}
    }

    public void ToCustomGround()
    {
    	var genericSection = section as GenericSection;
    	
    	if (genericSection != null)
    	{
	    	section = Section.GenericToCustom(genericSection);	
    	}
    }
	
    public void Deactivate()
    {
    	var meshCollider = (collider as MeshCollider);
    	if (meshCollider)
		{
			Game.ReturnMeshToCache(meshCollider.sharedMesh);
			Stone.Util.DestroyGameObject(meshCollider);
		}
		// The generator goes back to its pool last and the reference is cleared, so until the next
		// Activate any Generate call takes the flat branch.
		GroundGenerator.ClearAll(this);
		
	    if (_groundGenerator)
	    {
	    	_groundGenerator.ReturnToCache();
	    }	
	    _groundGenerator = null;
	}
}
