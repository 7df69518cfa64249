// Plain stand-in of Unity's Camera: its settings and the projection maths; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public partial class Camera
	{
		static readonly List<Camera> cameras = new List<Camera>();

		[SerializeField] float _fieldOfView = 60f;
		[SerializeField] float _nearClipPlane = 0.3f;
		[SerializeField] float _farClipPlane = 1000f;
		[SerializeField] bool _orthographic;
		[SerializeField] float _orthographicSize = 5f;
		[SerializeField] float _aspect;
		[SerializeField] float _depth;
		[SerializeField] CameraClearFlags _clearFlags = CameraClearFlags.Skybox;
		[SerializeField] Color _backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] int _cullingMask = -1;
		[SerializeField] TransparencySortMode _transparencySortMode;
		[SerializeField] RenderTexture _targetTexture;

		public Camera() { cameras.Add(this); }

		public float fieldOfView { get { return _fieldOfView; } set { _fieldOfView = value; } }
		public float nearClipPlane { get { return _nearClipPlane; } set { _nearClipPlane = value; } }
		public float farClipPlane { get { return _farClipPlane; } set { _farClipPlane = value; } }
		public bool orthographic { get { return _orthographic; } set { _orthographic = value; } }
		public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
		public float depth { get { return _depth; } set { _depth = value; } }
		public CameraClearFlags clearFlags { get { return _clearFlags; } set { _clearFlags = value; } }
		public Color backgroundColor { get { return _backgroundColor; } set { _backgroundColor = value; } }
		public int cullingMask { get { return _cullingMask; } set { _cullingMask = value; } }
		public TransparencySortMode transparencySortMode { get { return _transparencySortMode; } set { _transparencySortMode = value; } }
		public RenderTexture targetTexture { get { return _targetTexture; } set { _targetTexture = value; } }
		public float aspect { get { return _aspect > 0f ? _aspect : (float)pixelWidth / pixelHeight; } set { _aspect = value; } }
		public void ResetAspect() { _aspect = 0f; }
		public int pixelWidth { get { return _targetTexture != null ? _targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return _targetTexture != null ? _targetTexture.height : Screen.height; } }

		// the first enabled camera on an active scene object tagged MainCamera
		public static Camera main {
			get {
				cameras.RemoveAll(c => c == null);
				foreach (Camera c in cameras) {
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public void Render() { }

		Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position); }

		// half the view's height at depth d
		float HalfHeight(float d) { return _orthographic ? _orthographicSize : d * Mathf.Tan(_fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 l = ToLocal(position);
			float hh = HalfHeight(l.z), hw = hh * aspect;
			return new Vector3(l.x / (2f * hw) + 0.5f, l.y / (2f * hh) + 0.5f, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			float hh = HalfHeight(position.z), hw = hh * aspect;
			var l = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
			return transform.position + transform.rotation * l;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		// whether some of the box is inside the view frustum: no frustum plane has all 8 corners outside
		internal bool Sees(Bounds b) {
			Vector3 mn = b.min, mx = b.max;
			bool near = true, far = true, right = true, left = true, top = true, bottom = true;
			for (int i = 0; i < 8; i++) {
				Vector3 l = ToLocal(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
				float hh = HalfHeight(l.z), hw = hh * aspect;
				near &= l.z < _nearClipPlane;
				far &= l.z > _farClipPlane;
				right &= l.x > hw;
				left &= l.x < -hw;
				top &= l.y > hh;
				bottom &= l.y < -hh;
			}
			return !(near || far || right || left || top || bottom);
		}
	}
}
