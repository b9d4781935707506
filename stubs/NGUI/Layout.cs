// Stand-in for NGUI's layout helpers and statics (UIGrid, SpringPanel, NGUIMath, NGUITools, Localization).
using UnityEngine;

// Places its active children in cells, in child order: along a row (Horizontal), maxPerLine a line (0: one line).
public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	bool mReposition;

	public bool repositionNow
	{
		get { return mReposition; }
		set { if (value) mReposition = true; }
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		Transform trans = transform;
		int i = 0;
		for (int c = 0; c < trans.childCount; c++)
		{
			Transform t = trans.GetChild(c);
			if (!t.gameObject.activeSelf) continue;
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 pos = t.localPosition;
			pos.x = cellWidth * along;
			pos.y = -cellHeight * across;
			t.localPosition = pos;
			i++;
		}
	}
}

// Moves its object's local position to a target, a share of the way each frame (more with a higher strength), then stops.
public class SpringPanel : MonoBehaviour
{
	Vector3 mTarget;
	float mStrength;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.mTarget = pos;
		sp.mStrength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Transform t = transform;
		Vector3 next = t.localPosition + (mTarget - t.localPosition) * Mathf.Clamp01(mStrength * Time.deltaTime);
		if (Vector3.Distance(next, mTarget) < 0.01f)
		{
			next = mTarget;
			enabled = false;
		}
		t.localPosition = next;
	}
}

public static class NGUIMath
{
	// The box around the widgets below trans (width by height around each widget's position), in trans's space; scale and rotation are not taken into account.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		bool any = false;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		AddWidgets(trans, Vector3.zero, considerInactive, ref any, ref min, ref max);
		return new Bounds((min + max) * 0.5f, max - min);
	}

	static void AddWidgets(Transform parent, Vector3 offset, bool considerInactive, ref bool any, ref Vector3 min, ref Vector3 max)
	{
		for (int c = 0; c < parent.childCount; c++)
		{
			Transform t = parent.GetChild(c);
			if (!considerInactive && !t.gameObject.activeSelf) continue;
			Vector3 pos = offset + t.localPosition;
			UIWidget w = t.GetComponent<UIWidget>();
			if (w != null)
			{
				Vector3 half = new Vector3(w.width * 0.5f, w.height * 0.5f, 0f);
				Vector3 lo = pos - half;
				Vector3 hi = pos + half;
				if (!any)
				{
					min = lo;
					max = hi;
					any = true;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, lo.x), Mathf.Min(min.y, lo.y), Mathf.Min(min.z, lo.z));
					max = new Vector3(Mathf.Max(max.x, hi.x), Mathf.Max(max.y, hi.y), Mathf.Max(max.z, hi.z));
				}
			}
			AddWidgets(t, pos, considerInactive, ref any, ref min, ref max);
		}
	}
}

public static class NGUITools
{
	// A clone of the prefab, placed under the parent at its origin, on the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static void SetActive(GameObject go, bool state)
	{
		go.SetActive(state);
	}
}

// No language files are loaded: there are no known languages, and the language is only a name that is kept.
public static class Localization
{
	static string mLanguage = "EN";

	public static string[] knownLanguages { get { return null; } }

	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; }
	}
}
