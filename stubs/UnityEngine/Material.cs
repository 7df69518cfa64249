// Plain stand-in of Unity's Material and Shader: a bag of named properties.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader
	{
		internal Shader() { }
	}

	public partial class Material
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		internal Material() { }

		/// <summary>
		/// The shader argument is ignored and no shader is kept, so properties start empty and the
		/// getters return their defaults; in Unity the new material uses the given shader and its
		/// property defaults.
		/// </summary>
		public Material(Shader shader) { }

		public Material(Material source) {
			name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			vectors = new Dictionary<string, Vector4>(source.vectors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
			scales = new Dictionary<string, Vector2>(source.scales);
		}

		static T Get<T>(Dictionary<string, T> d, string propertyName, T unset) {
			T v;
			return d.TryGetValue(propertyName, out v) ? v : unset;
		}

		// an unset colour reads white, the usual shader default
		public Color color {
			get {
				Vector4 v = Get(vectors, "_Color", new Vector4(1f, 1f, 1f, 1f));
				return new Color(v.x, v.y, v.z, v.w);
			}
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public float GetFloat(string propertyName) { return Get(floats, propertyName, 0f); }

		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }

		public Vector4 GetVector(string propertyName) { return Get(vectors, propertyName, new Vector4(0f, 0f, 0f, 0f)); }

		public void SetVector(string propertyName, Vector4 vector) { vectors[propertyName] = vector; }

		public void SetColor(string propertyName, Color color) { vectors[propertyName] = new Vector4(color.r, color.g, color.b, color.a); }

		public Texture GetTexture(string propertyName) { return Get(textures, propertyName, null); }

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Vector2 GetTextureOffset(string propertyName) { return Get(offsets, propertyName, new Vector2(0f, 0f)); }

		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
	}
}
