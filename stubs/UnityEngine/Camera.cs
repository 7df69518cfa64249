// Plain stand-in of Unity's Camera: its settings and the projection maths; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public enum TransparencySortMode { Default, Perspective, Orthographic }

	public partial class Camera
	{
		static readonly List<Camera> cameras = new List<Camera>();

		public Camera() { cameras.Add(this); }

		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public TransparencySortMode transparencySortMode { get; set; }
		public RenderTexture targetTexture { get; set; }
		int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float aspect { get { return (float)pixelWidth / pixelHeight; } }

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

		/// <summary>
		/// Does nothing here, where Unity renders the camera's view at once.
		/// </summary>
		public void Render() { }

		Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position); }

		// half the view's height at depth d
		float HalfHeight(float d) { return orthographic ? orthographicSize : d * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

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

		// whether some of the box is inside the view frustum: no frustum plane has all 8 corners outside
		internal bool Sees(Bounds b) {
			Vector3 mn = b.min, mx = b.max;
			bool near = true, far = true, right = true, left = true, top = true, bottom = true;
			for (int i = 0; i < 8; i++) {
				Vector3 l = ToLocal(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z));
				float hh = HalfHeight(l.z), hw = hh * aspect;
				near &= l.z < nearClipPlane;
				far &= l.z > farClipPlane;
				right &= l.x > hw;
				left &= l.x < -hw;
				top &= l.y > hh;
				bottom &= l.y < -hh;
			}
			return !(near || far || right || left || top || bottom);
		}
	}
}
