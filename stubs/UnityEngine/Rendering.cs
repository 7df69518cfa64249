// Plain stand-in of Unity's rendering types: data holders, nothing is drawn.
namespace UnityEngine
{
	public partial class Camera : Behaviour { }
	public partial class Renderer : Component { }
	public partial class MeshRenderer : Renderer { }
	public partial class TrailRenderer : Renderer { }
	public partial class Material : Object { }
	public partial class Shader : Object { }
	public partial class Texture : Object { }
	public partial class Texture2D : Texture { }
	public partial class RenderTexture : Texture { }
	public partial class Mesh : Object { }
	public partial class MeshFilter : Component { }
	public partial class GUIElement : Behaviour { }
	public partial class GUIText : GUIElement { }
	public partial class AudioSource : Behaviour { }
	public partial class AudioClip : Object { }
	public partial class ParticleEmitter : Component { }
	public partial class Animation : Behaviour { }
	public partial class AnimationState { }

	public partial class Renderer
	{
		[System.NonSerialized] Material _instance;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Material sharedMaterial { get; set; }

		// as Unity: the first get makes this renderer its own copy of the shared material
		public Material material {
			get {
				if (sharedMaterial != null && !ReferenceEquals(sharedMaterial, _instance)) {
					_instance = new Material(sharedMaterial);
					_instance.name = sharedMaterial.name + " (Instance)";
					sharedMaterial = _instance;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; }
		}

		// world box of the mesh's bounds; a unit box at the position when there is no mesh
		public Bounds bounds {
			get {
				MeshFilter mf = GetComponent<MeshFilter>();
				Mesh m = mf != null ? mf.sharedMesh : null;
				if (m == null) return new Bounds(transform.position, Vector3.one);
				Bounds b = m.bounds;
				Vector3 bmin = b.min, bmax = b.max, mn = Vector3.zero, mx = Vector3.zero;
				Matrix4x4 w = transform.localToWorldMatrix;
				for (int i = 0; i < 8; i++) {
					Vector3 p = w.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? bmin.x : bmax.x, (i & 2) == 0 ? bmin.y : bmax.y, (i & 4) == 0 ? bmin.z : bmax.z));
					mn = i == 0 ? p : Vector3.Min(mn, p);
					mx = i == 0 ? p : Vector3.Max(mx, p);
				}
				return new Bounds((mn + mx) * 0.5f, mx - mn);
			}
		}

		/// <summary>
		/// Only Camera.main is tested here, against the current bounds; in Unity, isVisible is true
		/// when any camera, the scene view included, renders the object.
		/// </summary>
		public bool isVisible {
			get {
				Camera c = Camera.main;
				return enabled && c != null && gameObject.activeInHierarchy && c.Sees(bounds);
			}
		}
	}

	public partial class TrailRenderer
	{
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
	}
}
