using UnityEngine;

/// <summary>
/// What the SDK's panels share: their plain NGUI widgets (blank art) are built in code under one
/// object, a child of the object the panel is added to, and DestroySelf removes both.
/// </summary>
public class PanelBase : MonoBehaviour
{
	protected GameObject root;

	protected void CreateRoot(string name)
	{
		root = new GameObject(name);
		root.transform.parent = transform;
	}

	protected GameObject AddChild(string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		return go;
	}

	protected UILabel AddLabel(string name, string text)
	{
		UILabel label = AddChild(name).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	protected UIButton AddButton(string name, string caption, EventDelegate.Callback onClick)
	{
		return MakeButton(AddLabel(name, caption).gameObject, onClick);
	}

	protected UIButton MakeButton(GameObject go, EventDelegate.Callback onClick)
	{
		UIButton button = go.AddComponent<UIButton>();
		UIUtils.RegisterButtonListener(button, onClick);
		return button;
	}

	/// <summary>
	/// The picture is downloaded into the texture; it stays blank when the download fails.
	/// </summary>
	protected UITexture AddImage(string name, string url, int width, int height)
	{
		UITexture texture = AddChild(name).AddComponent<UITexture>();
		texture.SetDimensions(width, height);
		StartCoroutine(BFNetworkUtils.DownloadImage(texture, url));
		return texture;
	}

	public void DestroySelf()
	{
		Destroy(root);
		Destroy(this);
	}
}
