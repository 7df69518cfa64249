/*
 * Pooled level entity that a generated layer scrolls past and that is handed back to its resource
 * pool. Awake caches renderers and behaviour animations, and also the Entity components below each
 * direct child when ContainsChildEntities is set. Initialize binds the prefab and pool. Activate
 * resets the off-screen state, starts animations down the child tree and computes the pure bounds.
 * UpdateEntity advances animations and child entities and returns false once the entity has left
 * the screen and gone back to the cache.
 */
using System;
using System.Collections.Generic;
using Stone;
using UnityEngine;

[AddComponentMenu("AroundTheWorld/Entities/Entity")]
public class Entity : MonoBehaviour
{
	protected LayerGenerated _layerGenerated;

	public bool OrientOnCamera;

	public bool ContainsChildEntities;

	[NonSerialized]
	public int UseCount;

	[NonSerialized]
	public bool AllBoundsCalculated;

	private GameObject _prefab;

	internal bool Loaded;

	/// <summary>
	/// Hides the inherited transform property with a cached reference; Awake and RefreshPureBounds
	/// fill it when it is still null.
	/// </summary>
	internal new Transform transform;

	private Renderer _renderer;

	protected Renderer[] _renderers;

	private ParticleEmitter[] _particleEmitters;

	private ResourcePool<Entity> resourcePool;

	public bool WantsPure;

	public Vector3 boundsPureMin;

	public Vector3 boundsPureMax;

	internal Vector3 BoundsPureMinWorldAA;

	internal Vector3 BoundsPureMaxWorldAA;

	internal Vector3 GroundPos;

	public Bounds Bounds;

	private bool _outOffScreen;

	/// <summary>
	/// First stage of removal: set once the position passes the layer's left edge, after which
	/// UpdateEntity starts testing _checkDelete.
	/// </summary>
	private bool _offScreenEdgeLeftMark;

	protected bool _animated;

	protected BehaviorAnimation[] _animations;

	private List<Entity> _childEntities;

	protected Vector3 _boundsCachedPosition;

	internal bool RefreshRenderers;

	public bool OutOffScreen
	{
		get
		{
			return this._outOffScreen;
		}
	}

	public GameObject Prefab
	{
		get
		{
			return this._prefab;
		}
	}

	public virtual void Awake()
	{
		this._cacheAnimations();
		this._renderer = base.renderer;
		this._renderers = base.GetComponentsInChildren<Renderer>();
		if (!this.transform)
		{
			this.transform = base.transform;
		}
		if (this.ContainsChildEntities)
		{
			this._childEntities = new List<Entity>();
			// Collects Entity components from the children only, so this entity's own component is
			// not added to its child list.
			foreach (Transform child in this.transform)
			{
				this._childEntities.AddRange(child.gameObject.GetComponentsInChildren<Entity>());
			}
		}
	}

	internal void Initialize(GameObject prefab, ResourcePool<Entity> resourcePool, Entity entityPrefab = null)
	{
		this.resourcePool = resourcePool;
		this._prefab = prefab;
	}

	protected virtual void _cacheAnimations()
	{
		this._animations = base.GetComponentsInChildren<BehaviorAnimation>();
	}

	internal void StopAnimations()
	{
		if (this._animated)
		{
			foreach (BehaviorAnimation animation in this._animations)
			{
				animation.enabled = false;
			}
			this._animated = false;
		}
	}

	protected virtual void OnEnable()
	{
	}

	internal virtual void Activate()
	{
		// The owning layer is looked up on each activation rather than cached in Awake; without
		// one, UpdateEntity skips the off-screen checks.
		this._layerGenerated = Util.GetParentComponent<LayerGenerated>(this);
		this._offScreenEdgeLeftMark = false;
		this._outOffScreen = false;
		this.ActivateAsChild();
		this.RefreshPureBounds();
	}

	/// <summary>
	/// Recurses into child entities first, then enables and plays this entity's animations; unlike
	/// Activate, it leaves the layer lookup, off-screen flags and bounds untouched.
	/// </summary>
	internal virtual void ActivateAsChild()
	{
		if (this.ContainsChildEntities)
		{
			foreach (Entity childEntity in this._childEntities)
			{
				childEntity.ActivateAsChild();
			}
		}
		foreach (BehaviorAnimation animation in this._animations)
		{
			animation.enabled = true;
			animation.Play();
		}
		this._animated = true;
	}

	internal void ReturnEntityToCache()
	{
		this.transform.parent = Game._entityCacheTransform;
		base.gameObject.SetActiveRecursively(false);
		this.resourcePool.Return(this);
	}

	/// <summary>
	/// Builds a world axis-aligned box around the rotated pure rectangle. The min and max corners
	/// are transformed directly, and the other two corners come from adding or subtracting the
	/// world up axis (matrix column 1, scale included) times the local height. Example: an
	/// unrotated unit-scale entity at (10, 5) with pure min (0, 0) and max (2, 1) has corners (10,
	/// 5), (10, 6), (12, 6) and (12, 5), giving min (10, 5) and max (12, 6). Z collapses to the
	/// entity's own depth.
	/// </summary>
	public void RefreshPureBounds()
	{
		if (!this.transform)
		{
			this.transform = base.transform;
		}
		Matrix4x4 localToWorld = this.transform.localToWorldMatrix;
		Vector3 up = new Vector3(localToWorld.m01, localToWorld.m11, localToWorld.m21);
		Vector3 height = up * (this.boundsPureMax.y - this.boundsPureMin.y);
		Vector3 bottomLeft = this.transform.TransformPoint(this.boundsPureMin);
		Vector3 topLeft = bottomLeft + height;
		Vector3 topRight = this.transform.TransformPoint(this.boundsPureMax);
		Vector3 bottomRight = topRight - height;
		this.BoundsPureMinWorldAA.x = Mathf.Min(Mathf.Min(bottomLeft.x, topRight.x), Mathf.Min(bottomRight.x, topLeft.x));
		this.BoundsPureMaxWorldAA.x = Mathf.Max(Mathf.Max(bottomLeft.x, topRight.x), Mathf.Max(bottomRight.x, topLeft.x));
		this.BoundsPureMinWorldAA.y = Mathf.Min(Mathf.Min(bottomLeft.y, topRight.y), Mathf.Min(bottomRight.y, topLeft.y));
		this.BoundsPureMaxWorldAA.y = Mathf.Max(Mathf.Max(bottomLeft.y, topRight.y), Mathf.Max(bottomRight.y, topLeft.y));
		this.BoundsPureMinWorldAA.z = this.transform.position.z;
		this.BoundsPureMaxWorldAA.z = this.transform.position.z;
	}

	/// <summary>
	/// Treats the prefab's Bounds as local and maps its min and max into this transform without
	/// querying renderers; with no prefab, the bounds become a zero-size box at the position. The
	/// cached position lets _adjustRenderBounds shift the box later.
	/// </summary>
	public void SetBoundsPrefab(Entity prefab)
	{
		this._boundsCachedPosition = this.transform.position;
		if (prefab != null)
		{
			this.Bounds.SetMinMax(this.transform.TransformPoint(prefab.Bounds.min), this.transform.TransformPoint(prefab.Bounds.max));
		}
		else
		{
			this.Bounds = new Bounds(this.transform.position, default(Vector3));
		}
	}

	/// <summary>
	/// Starts from the entity's own renderer bounds only when that renderer is visible and enabled.
	/// A renderer that exists but is hidden leaves the previous Bounds in place, and a missing one
	/// resets Bounds to a zero-size box at the position. The result is then passed by reference,
	/// with all child renderers, to Util.CalculateRenderBounds.
	/// </summary>
	protected internal virtual void _calculateRenderBounds()
	{
		this._boundsCachedPosition = this.transform.position;
		if (this._renderer != null)
		{
			if (this._renderer.isVisible && this._renderer.enabled)
			{
				this.Bounds = this._renderer.bounds;
			}
		}
		else
		{
			this.Bounds = new Bounds(this.transform.position, default(Vector3));
		}
		Util.CalculateRenderBounds(this._renderers, ref this.Bounds);
	}

	/// <summary>
	/// Moves the cached box by the distance travelled since it was last computed instead of
	/// querying renderers again; e.g. bounds cached at x 10 with the entity now at x 7 shift 3
	/// units left.
	/// </summary>
	protected void _adjustRenderBounds()
	{
		Vector3 offset = this.transform.position - this._boundsCachedPosition;
		this.Bounds.SetMinMax(this.Bounds.min + offset, this.Bounds.max + offset);
		this._boundsCachedPosition = this.transform.position;
	}

	/// <summary>
	/// Screen y grows upward while Rect y grows downward, so the top edge is flipped with
	/// Screen.height and the height is top minus bottom in screen pixels.
	/// </summary>
	public Rect BoundsToScreenRect(Bounds bounds)
	{
		Vector3 topLeft = Camera.main.WorldToScreenPoint(new Vector3(bounds.min.x, bounds.max.y, 0f));
		Vector3 bottomRight = Camera.main.WorldToScreenPoint(new Vector3(bounds.max.x, bounds.min.y, 0f));
		return new Rect(topLeft.x, Screen.height - topLeft.y, bottomRight.x - topLeft.x, topLeft.y - bottomRight.y);
	}

	internal virtual bool UpdateEntity()
	{
		this.UpdateChild();
		if (this.ContainsChildEntities)
		{
			for (int i = 0; i < this._childEntities.Count; i++)
			{
				this._childEntities[i].UpdateEntity();
			}
		}
		if (this._layerGenerated)
		{
			// Until the position crosses the left edge, only a position test runs; at that moment
			// render bounds are computed once, if none exist yet.
			if (!this._offScreenEdgeLeftMark)
			{
				this._offScreenEdgeLeftMark = this.transform.position.x < this._layerGenerated.ScreenMaxLeftEdgePosX;
				if (this._offScreenEdgeLeftMark && this.Bounds.size.x == 0f)
				{
					this._calculateRenderBounds();
				}
			}
			else if (this._checkDelete())
			{
				this._outOffScreen = true;
				this.Deactivate();
				this.ReturnEntityToCache();
				// If the layer's Entities list is empty at this point, the layer's ground state is
				// marked with ContentsOutOffScreen.
				if (this._layerGenerated.Entities.Count == 0)
				{
					this._layerGenerated.GroundState |= GroundState.ContentsOutOffScreen;
				}
				return false;
			}
		}
		if (this.OrientOnCamera)
		{
			// Points the entity's local forward along the line from the camera to the entity.
			Vector3 direction = this.transform.position - Camera.mainCamera.transform.position;
			this.transform.localRotation = Quaternion.LookRotation(direction);
		}
		return true;
	}

	internal void StartAnimations()
	{
		foreach (BehaviorAnimation animation in this._animations)
		{
			animation.enabled = true;
			animation.Play();
		}
		this._animated = true;
	}

	internal void UpdateAnimations()
	{
		foreach (BehaviorAnimation animation in this._animations)
		{
			if (animation.IsPlaying)
			{
				animation.UpdateAnimation();
			}
		}
	}

	internal virtual void UpdateChild()
	{
		foreach (BehaviorAnimation animation in this._animations)
		{
			if (animation.IsPlaying)
			{
				animation.UpdateAnimation();
			}
		}
	}

	/// <summary>
	/// Emitters are fetched on first use and reused, and their particles are cleared so a cached
	/// entity carries none into its next use.
	/// </summary>
	internal virtual void Deactivate()
	{
		if (this._particleEmitters == null)
		{
			this._particleEmitters = base.GetComponentsInChildren<ParticleEmitter>();
		}
		foreach (ParticleEmitter particleEmitter in this._particleEmitters)
		{
			particleEmitter.ClearParticles();
		}
	}

	/// <summary>
	/// Removal needs the right edge of Bounds to lie left of the layer's left-edge X and also to
	/// project left of the screen's left edge, so a wide entity stays until it is wholly past.
	/// </summary>
	protected virtual bool _checkDelete()
	{
		return this.Bounds.max.x < this._layerGenerated.ScreenMaxLeftEdgePosX && Camera.mainCamera.WorldToScreenPoint(this.Bounds.max).x < 0f;
	}
}
