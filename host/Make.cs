using UnityEngine;

/// <summary>
/// Small helpers for the scene and prefab lists: named, tagged objects under a parent.
/// </summary>
public static class Make
{
	/// <summary>
	/// A new object of that name at the origin of its parent, with the tag when one is given.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	/// <summary>
	/// A progress bar with its bar sprite (a placeholder bar would have none).
	/// </summary>
	public static ProgressBarTimer ProgressBar(string name, GameObject parent)
	{
		ProgressBarTimer bar = Add<ProgressBarTimer>(name, parent);
		bar.energyBar = Add<tk2dClippedSprite>("energyBar", bar.gameObject);
		return bar;
	}

	/// <summary>
	/// An hp bar with its bar sprite.
	/// </summary>
	public static ProgressHpBar HpBar(string name, GameObject parent)
	{
		ProgressHpBar bar = Add<ProgressHpBar>(name, parent);
		bar.hpBar = Add<tk2dClippedSprite>("hpBar", bar.gameObject);
		return bar;
	}

	/// <summary>
	/// A new object of that name holding the component.
	/// </summary>
	public static T Add<T>(string name, GameObject parent = null, string tag = null) where T : Component
	{
		return Obj(name, parent, tag).AddComponent<T>();
	}

	/// <summary>
	/// The scene's main camera (Camera.main): the screen's 640 pixels at 100 pixels a unit.
	/// </summary>
	public static Camera MainCamera()
	{
		Camera camera = Add<Camera>("Main Camera", null, "MainCamera");
		camera.orthographicSize = 3.2f;
		return camera;
	}

	/// <summary>
	/// The NGUI root with its camera, where UI prefabs are parented.
	/// </summary>
	public static GameObject UiRoot()
	{
		GameObject root = Obj("UI Root");
		root.AddComponent<UIRoot>();
		GameObject camera = Obj("Camera", root);
		camera.AddComponent<Camera>();
		camera.AddComponent<UICamera>();
		return root;
	}

	/// <summary>
	/// An NGUI button with its collider.
	/// </summary>
	public static UIButton Button(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<UIButton>();
	}

	/// <summary>
	/// An NGUI button whose click calls the target's handler, as a scene's Inspector wires it.
	/// </summary>
	public static UIButton Button(string name, GameObject parent, MonoBehaviour target, string method)
	{
		UIButton button = Button(name, parent);
		button.onClick.Add(new EventDelegate(target, method));
		return button;
	}

	/// <summary>
	/// A 2D Toolkit button with its collider.
	/// </summary>
	public static tk2dButton TkButton(string name, GameObject parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<tk2dButton>();
	}
}
