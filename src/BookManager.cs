/*
 * Runs the troop book screen. On load it reads the saved troop power and current power, shrinks
 * itself on narrow screens, and shows itself after a short delay with a tween. Four GridManager
 * grids pass item clicks by index to handlers, which open a popup for the clicked item and move
 * the selection marker onto it. Items are enabled or disabled by comparing their required level
 * with the highest passed level. The back button and Escape both return to the home scene.
 */
using UnityEngine;
using JsonFx.Json;
using PriraDor;

public class BookManager : MonoBehaviour {
	public UILabel power;
	public Transform selectedItem;

	// info node
	public TweenPositionManager tweenManager;
	public UIButton backButton;
	public GridManager stoneAge;
	public GridManager toolAge;
	public GridManager broneAge;
	public GridManager ironAge;

	// item popup view
	public UIPopupInfo popupInfo;
	private int passedLevel;
	private bool isRefresh;
	private bool isShow;
	TroopPower troopPower;
	
	UIToggle activeTab;

	void Awake() {
		// Width times 3 over height is at most 4 for 4:3 or narrower screens. For example,
		// 1024x768 gives 4.0 and is scaled to 0.88, while 1920x1080 gives 5.33 and keeps full
		// scale.
		float screenRatio = ((float)Screen.width) * 3 / ((float)Screen.height);
		if (screenRatio <= 4.01f) {
			transform.localScale = new Vector3(0.88f, 0.88f, 0.88f);
		}
		// This troop power is passed to the popup; OnTroopUpgrade later replaces it.
		troopPower = JsonReader.Deserialize<TroopPower> (GameSharePref.GetTroopPowerJson ());
		power.text = GameSharePref.GetCurrentPower ().ToString ();
		Show ();
	}

	void OnEnable() {
		// Each listener added here is removed in OnDisable, so the grids hold one registration per
		// enable period.
		UIUtils.RegisterButtonListener(backButton, OnBackClick);
		stoneAge.RegisterItemClickListener(OnStoneAgeItemClick);
		toolAge.RegisterItemClickListener(OnToolAgeItemClick);
		broneAge.RegisterItemClickListener(OnBroneAgeItemClick);
		ironAge.RegisterItemClickListener(OnIronAgeItemClick);
	}

	void OnDisable() {
		isRefresh = false;
		UIUtils.UnRegisterButtonListener(backButton, OnBackClick);
		stoneAge.UnregisterItemClickListener(OnStoneAgeItemClick);
		toolAge.UnregisterItemClickListener(OnToolAgeItemClick);
		broneAge.UnregisterItemClickListener(OnBroneAgeItemClick);
		ironAge.UnregisterItemClickListener(OnIronAgeItemClick);
	}

	public void OnUpdatePower() {
		power.text = GameSharePref.GetCurrentPower ().ToString ();
	}

	public void OnTroopUpgrade(TroopPower troopPower) {
		this.troopPower = troopPower;
	}

	public bool IsShow()
	{
		return isShow;
	}

	public void Show() {
		ShopManager.Instance.Hide();
		gameObject.SetActive (true);
		// StartShow runs 0.1 s later, so isShow stays false during that delay and tab changes then
		// play no sound.
		Invoke ("StartShow", 0.1f);
	}

	private void StartShow() {
		SoundManager.Instance.playSfx ("popup_show");
		OnUpdatePower ();
		tweenManager.StartShowAnimation ();
		isShow = true;
	}

	// hide book view
	public void Hide()
	{
		isShow = false;
		tweenManager.StartHideAnimation ();
	}

	// on stone age item click
	public void OnStoneAgeItemClick(int index)
	{
		SoliderItem item = (SoliderItem)stoneAge.GetItem (index);
		ShowTroopPopup (stoneAge, item);
	}

	// on tool age item click
	public void OnToolAgeItemClick(int index)
	{
		SoliderItem item = (SoliderItem)toolAge.GetItem (index);
		ShowTroopPopup (toolAge, item);
	}

	// on iron age item click
	public void OnIronAgeItemClick(int index)
	{
		SoliderItem item = (SoliderItem)ironAge.GetItem (index);
		ShowTroopPopup (ironAge, item);
	}

	//on brone age item click
	public void OnBroneAgeItemClick (int index)
	{
		SoliderItem item = (SoliderItem)broneAge.GetItem (index);
		ShowTroopPopup (broneAge, item);
	}

	private void ShowTroopPopup(GridManager grid, SoliderItem item)
	{
		SoundManager.Instance.playSfx ("click1");
		// Moves the selection marker onto the clicked item's world position.
		selectedItem.position = item.gameObject.transform.position;
		popupInfo.gameObject.SetActive (true);
		popupInfo.Show();
		// Uses the troop power last set by Awake or OnTroopUpgrade.
		popupInfo.updateView (item, troopPower, false);
		RefreshItemState (grid);
	}

	// Use this for initialization
	void Start () {
		// passedLevel is 0 until this call, so it must run before the first refresh.
		LoadCurrentLevel ();
		RefreshItemState (stoneAge);
		RefreshItemState (toolAge);
		RefreshItemState (broneAge);
		RefreshItemState (ironAge);
	}

	void LateUpdate() {
		// Re-applied every frame, so level changes appear without any explicit refresh call.
		RefreshItemState (stoneAge);
		RefreshItemState (toolAge);
		RefreshItemState (broneAge);
		RefreshItemState (ironAge);
	}

	void OnBecameVisible() {
		RefreshItemState (stoneAge);
		RefreshItemState (toolAge);
		RefreshItemState (broneAge);
		RefreshItemState (ironAge);			
	}
	
	// backButtonClick
	public void OnBackClick()
	{
		SoundManager.Instance.playSfx ("click1");
		LoadHomeScene ();
	}

	// load home scene
	public void LoadHomeScene() {
		AutoFade.LoadLevel("HomeScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
	}
	
	// save item data
	private void SaveItemData(SoliderItem item, int state)
	{
	}

	// save item data
	public void SaveItemData(int itemIndex, int state)
	{
	}

	#region troops control

	// Refresh item state
	private void RefreshItemState(GridManager grid) 
	{
		for (int i = 0; i < grid.Size; i ++)
		{
			SoliderItem item = (SoliderItem)grid.GetItem(i);
			// Items flagged isDump are left in whatever state they already have.
			if (!item.isDump)
			{
				// An empty requiredLevel always disables the item. With passedLevel 5, "3" enables
				// the item and "7" disables it.
				if (item.requiredLevel != string.Empty && 
				    int.Parse (item.requiredLevel) <= passedLevel) {
					item.ItemEnable();
				}
				else {
					item.ItemDisable();
				}      
			}
		}
	}

	public void LoadCurrentLevel()
	{
		passedLevel = GameSharePref.GetMaxCurrentLevel ();
	}


	/// <summary>
	/// Sets the item data.
	/// </summary>
	/// <param name="troopInfos">Troop infos.</param>
	private void SetItemData(GridManager grid, TroopInfo[] troopInfos, ref int index)
	{
	}

	public void LoadAllTroopConfig()
	{
		TroopInfo[] troopInfos = TroopInfo.ReadTroopConfig ();
		int index = 0;
		SetItemData (stoneAge, troopInfos, ref index);
		SetItemData (toolAge, troopInfos, ref index);
		SetItemData (broneAge, troopInfos, ref index);
		SetItemData (ironAge, troopInfos, ref index);
	}



	#endregion

	// tab change
	public void OnTabChange()
	{
		// The click sound plays only once the view is shown and the toggle differs from the last
		// recorded one; activeTab is updated on every call.
		if (isShow && UIToggle.current.name != activeTab.name) {
			Debug.Log("OnTabChange");
			SoundManager.Instance.playSfx("click");
		}
		activeTab = UIToggle.current;
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape) ) {
			// show is update tutorial
			bool isUpdateTutorialShown = GameSharePref.ShowUpdateTutorial();
			// While ShowUpdateTutorial returns true, Escape is ignored here.
			if (isUpdateTutorialShown)
			{
				return;
			}

			// Escape closes an open popup first; only when no popup is open does it return home,
			// with the same fade as LoadHomeScene.
			if (popupInfo.IsShow() )
			{
				popupInfo.Hide();
			}
			else {
				AutoFade.LoadLevel("HomeScene", HomeManager.FADE_TIME, HomeManager.FADE_TIME, HomeManager.COLOR);
			}
		}		
	}
}
