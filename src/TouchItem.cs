/*
 * Turns touch back on each time the component is enabled and reads the current level from
 * GameManager, though both level cases do nothing; subclasses can override either hook.
 */
using UnityEngine;

public class TouchItem : MonoBehaviour {
    public bool EnableTouch { get; set; }
    public virtual void OnEnable() {
		
        EnableTouch = true;
        int level = GameManager.GetInstance.currentLevel;
        switch (level) {
            case 1:
                break;
            case 2:
                break;
        }

        
    }

    public virtual void OnDisable() {

    }
}
