/*
 * Grid entry for a troop identified by prefix. Enabling or disabling it restyles its button and
 * connector and redraws its upgrade stars from the saved upgrade level. A broadcast carrying a
 * matching prefix also redraws the stars.
 */
using PriraDor;
using UnityEngine;

public class SoliderItem : GridItem {
	public UIButton Button;
	public UISprite connector;
	public ToggleStar[] toggleStars;    
    public string UnlockCost;
    public string requiredLevel;
	public GameObject charactorPrefab;	
    public bool isDump;
	
	public string prefix;
	public int index;
	
	// Use this for initialization
	void Start () {
	}
	
	void OnEnable() {
		if (Button != null) {
			UIUtils.RegisterButtonListener(Button,OnButtonClick);
		}
	}
	
	void OnDisable() {
		if (Button != null) {
			UIUtils.UnRegisterButtonListener(Button,OnButtonClick);
		}
	}
	
	public void ItemDisable () {
		UpdateUpgradedStar ();
		if (Button != null) {
			Button.SetState (UIButtonColor.State.Disabled, false);
		}
		if (connector != null) {
			connector.spriteName = "charactor_conector_dis";
		}	
	}
	
	public void ItemEnable () {
		UpdateUpgradedStar ();
		if (Button != null) {
			Button.SetState (UIButtonColor.State.Normal, true);
		}
		if (connector != null) {
			connector.spriteName = "charactor_conector_act";
		}				
	}
	
	public void OnUpgradeClickBroadcast(object value) {
		// The broadcast value is cast to string and compared with prefix, so only the matching
		// item redraws.
		if (prefix == (string)value) {
			UpdateUpgradedStar ();
		}
	}	
	
	private void UpdateUpgradedStar() {
		int upgradeLevel = GameSharePref.GetTroopUpgradeLevel(prefix);

		for (int i = 0; i < toggleStars.Length; i ++) {
			
			if(toggleStars[i] != null){
				// A star is lit when its index is below the level minus one: level 3 lights stars
				// 0 and 1, and level 1 or 0 lights none.
				if (i < upgradeLevel - 1) {
					toggleStars[i].SetToggle(true);
				} else {
					toggleStars[i].SetToggle(false);
				}
			}else{
				Debug.Log(gameObject.name);
			}
		}
	}
}
