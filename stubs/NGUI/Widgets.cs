// Stand-in for NGUI's widgets and containers (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel, UIRoot, UICamera, UIScrollView): they hold what is set on them.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { Top, Center }

	Color mColor = Color.white;
	int mDepth;
	int mWidth = 100;
	int mHeight = 100;
	Texture mTexture;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public virtual Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
	}
}

public class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	string mSpriteName;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UITexture : UIBasicSprite
{
}

/// <summary>
/// A null text is kept as null in this stub, whereas NGUI's UILabel stores an empty string instead.
/// </summary>
public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value; } }
}

public class UIPanel : UIRect
{
	float mAlpha = 1f;
	Vector4 mClipRegion;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector4 baseClipRegion { get { return mClipRegion; } set { mClipRegion = value; } }
}

public class UIRoot : MonoBehaviour
{
}

/// <summary>
/// This stub has an empty body, so no input events are raised, unlike NGUI's UICamera, which sends
/// touch and click events to the objects under the pointer.
/// </summary>
public class UICamera : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
}

public class UIWidgetContainer : MonoBehaviour
{
}
