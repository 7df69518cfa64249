// Plain stand-in of Unity's immediate GUI and GUIText: text holders; no input reaches GUI buttons.
namespace UnityEngine
{
	public partial class GUIText
	{
		[SerializeField] string _text = "";
		[SerializeField] int _fontSize;
		[SerializeField] Material _material;

		public string text { get { return _text; } set { _text = value; } }
		public int fontSize { get { return _fontSize; } set { _fontSize = value; } }

		// the font's material; made on first use when none was set
		public Material material {
			get {
				if (_material == null) _material = new Material((Shader)null) { name = "Font Material" };
				return _material;
			}
			set { _material = value; }
		}
	}

	public class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}
}
