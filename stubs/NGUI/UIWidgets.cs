// Stand-in for NGUI's widgets (the NGUI plug-in is not available here): UIRect, UIWidget, UILabel, UISprite,
// UITexture, UIPanel, UIRoot, UIAnchor and NGUIText, holding the values the game sets and reads; nothing is drawn.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
	}

	// Not serialized, so that the engine's field fill leaves the anchors without targets, as NGUI's default is.
	[NonSerialized] public AnchorPoint leftAnchor = new AnchorPoint();
	[NonSerialized] public AnchorPoint rightAnchor = new AnchorPoint();
	[NonSerialized] public AnchorPoint bottomAnchor = new AnchorPoint();
	[NonSerialized] public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
	// Anchors are not laid out here: the targets are only kept.
	public void ResetAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(value, 2); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(value, 2); } }
	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] Font mTrueTypeFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
	public Font trueTypeFont { get { return mTrueTypeFont; } set { mTrueTypeFont = value; } }
}

public class UIBasicSprite : UIWidget { }

public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName = "";

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	// The atlas' sprite sizes are not known here, so the widget keeps its size.
	public void MakePixelPerfect() { }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UIPanel : UIRect
{
	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	// The UI's height in virtual pixels (NGUI's constrained scaling).
	public int activeHeight { get { return manualHeight; } }
}

public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}
