// Plain stand-in of Unity's Material and Shader: a shader reference and a bag of named properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader
	{
		internal Shader() { }
	}

	public partial class Material
	{
		[SerializeField] Shader _shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector4> scaleOffsets = new Dictionary<string, Vector4>();

		internal Material() { }

		public Material(Shader shader) { _shader = shader; }

		public Material(Material source) {
			_shader = source._shader;
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			scaleOffsets = new Dictionary<string, Vector4>(source.scaleOffsets);
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName) {
			return floats.ContainsKey(propertyName) || vectors.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public float GetFloat(string propertyName) {
			float v;
			return floats.TryGetValue(propertyName, out v) ? v : 0f;
		}

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public Vector4 GetVector(string propertyName) {
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? v : new Vector4(0f, 0f, 0f, 0f);
		}

		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }

		// an unset colour reads white, the usual shader default
		public Color GetColor(string propertyName) {
			Vector4 v;
			return vectors.TryGetValue(propertyName, out v) ? new Color(v.x, v.y, v.z, v.w) : new Color(1f, 1f, 1f, 1f);
		}

		public void SetColor(string propertyName, Color color) { vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a); }

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		Vector4 ScaleOffset(string propertyName) {
			Vector4 v;
			return scaleOffsets.TryGetValue(propertyName, out v) ? v : new Vector4(1f, 1f, 0f, 0f);
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector4 v = ScaleOffset(propertyName);
			return new Vector2(v.z, v.w);
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			Vector4 v = ScaleOffset(propertyName);
			scaleOffsets[propertyName] = new Vector4(v.x, v.y, offset.x, offset.y);
		}

		public Vector2 GetTextureScale(string propertyName) {
			Vector4 v = ScaleOffset(propertyName);
			return new Vector2(v.x, v.y);
		}

		public void SetTextureScale(string propertyName, Vector2 scale) {
			Vector4 v = ScaleOffset(propertyName);
			scaleOffsets[propertyName] = new Vector4(scale.x, scale.y, v.z, v.w);
		}
	}
}
