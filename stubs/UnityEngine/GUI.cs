// Plain stand-in of Unity's immediate GUI and GUIText: text holders; no input reaches GUI buttons.
namespace UnityEngine
{
	public partial class GUIText
	{
		Material _material;

		public string text { get; set; } = "";
		public int fontSize { get; set; }

		// the font's material; made on first use when none was set
		public Material material {
			get {
				if (_material == null) _material = new Material((Shader)null) { name = "Font Material" };
				return _material;
			}
		}
	}

	public class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}
}
