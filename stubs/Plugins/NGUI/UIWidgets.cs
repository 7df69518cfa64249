// Plain stand-in of NGUI 2.x widgets: UIWidget, UILabel, UISprite (sliced, filled), UITexture, UIAtlas, UIPanel, UIAnchor.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;
	Transform mTrans;

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha {
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; mColor = c; }
	}

	public Transform cachedTransform {
		get {
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	// size of the widget in its own local units; the transform's scale gives pixels
	public virtual Vector2 relativeSize { get { return new Vector2(1f, 1f); } }

	public virtual void MakePixelPerfect() {
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mLineWidth;
	static readonly Regex colorCode = new Regex(@"\[([0-9A-Fa-f]{6}|-)\]");

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }

	// no font here: a glyph is taken as half the line height wide
	public override Vector2 relativeSize {
		get {
			string[] lines = colorCode.Replace(mText, "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(Math.Max(1, longest) * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	// scales the sprite to its size in the atlas, in pixels; a sliced sprite keeps the size it was stretched to
	public override void MakePixelPerfect() {
		base.MakePixelPerfect();
		if (this is UISlicedSprite || mAtlas == null || mAtlas.spriteList == null) return;
		UIAtlas.Sprite s = mAtlas.spriteList.Find(x => x.name == mSpriteName);
		if (s == null) return;
		float w = s.outer.xMax - s.outer.xMin, h = s.outer.yMax - s.outer.yMin;
		Texture tex = mAtlas.texture;
		if (mAtlas.coordinates == UIAtlas.Coordinates.TexCoords && tex != null) {
			w *= tex.width;
			h *= tex.height;
		}
		cachedTransform.localScale = new Vector3(Math.Abs(w), Math.Abs(h), 1f);
	}
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Math.Clamp(value, 0f, 1f); } }
}

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;

	public Material material { get { return mMat; } set { mMat = value; } }
}

public class UIAtlas : MonoBehaviour
{
	public enum Coordinates
	{
		Pixels,
		TexCoords
	}

	[Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public Material spriteMaterial;
	[SerializeField] List<Sprite> sprites = new List<Sprite>();
	[SerializeField] Coordinates mCoordinates = Coordinates.Pixels;

	public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }
	public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }
	public Coordinates coordinates { get { return mCoordinates; } set { mCoordinates = value; } }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] Vector4 mClipRange;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// the screen layout is not computed here: the anchor keeps its settings and moves nothing
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
	public float depthOffset;
}
