// Stand-in for 2D Toolkit's sprites and text mesh (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite, tk2dSlicedSprite, tk2dSpriteFromTexture, tk2dTextMesh): blank art, they hold what is set on them.
using System.Collections.Generic;
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	Color mColor = Color.white;
	int mSortingOrder;
	string mSpriteName;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int SortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }

	// Every sprite name is found in the blank collection.
	public bool SetSprite(string spriteName)
	{
		mSpriteName = spriteName;
		return true;
	}

	// A sprite's id is the place of its name in the blank collection, which takes each name when it is first asked for.
	static readonly List<string> collection = new List<string>();
	public int spriteId
	{
		get
		{
			if (!collection.Contains(mSpriteName))
				collection.Add(mSpriteName);
			return collection.IndexOf(mSpriteName);
		}
		set { mSpriteName = collection[value]; }
	}

	public void Build()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	Rect mClipRect = new Rect(0f, 0f, 1f, 1f);

	public Rect ClipRect { get { return mClipRect; } set { mClipRect = value; } }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	Vector2 mDimensions = new Vector2(50f, 50f);

	public Vector2 dimensions { get { return mDimensions; } set { mDimensions = value; } }
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;

	public void ForceBuild()
	{
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	string mText = "";
	Color mColor = Color.white;
	bool mFormatting;
	int mSortingOrder;
	int mWordWrapWidth;

	public string text { get { return mText; } set { mText = value; } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public bool formatting { get { return mFormatting; } set { mFormatting = value; } }
	public int SortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
	public int wordWrapWidth { get { return mWordWrapWidth; } set { mWordWrapWidth = value; } }
}
