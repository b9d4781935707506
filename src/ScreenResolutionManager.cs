/*
 * Adapts the layout to two screen shapes, chosen by whether width divided by height exceeds 1.51.
 * Start places GameManager's troop item slots in an evenly spaced row and stores a two-value touch
 * dimension array for that shape. InitResolution moves BattleManager's two panels and two buttons
 * along x only. GetDimentionTouch returns the stored array, which stays null until Start has run.
 */
using UnityEngine;

public class ScreenResolutionManager : MonoBehaviour {

    GameObject[] troopItems;
    float[] dimentions;
    private static ScreenResolutionManager instance;

    public static ScreenResolutionManager GetInstance
    {
        get
        {
            // The instance is found once by a scene search and then cached; while no instance
            // exists it stays null, so the search repeats on each access.
            if(instance == null)
            {
                instance = FindObjectOfType<ScreenResolutionManager>();
            }

            return instance;
        }
    }

    // Use this for initialization
    void Start () {
        dimentions = new float[2];
        float width = Screen.width;
        float height = Screen.height;

        // Width and height are floats, so this is a true ratio: 1920x1080 gives 1.78 and takes the
        // wide branch, while 1024x768 gives 1.33 and keeps the narrow defaults.
        float ratio = width / height;
        float posStart = -265;
        float space = 78;
        if(ratio>1.51f)
        {
            posStart = -280;
            space = 85;
            dimentions[0] = 150;
            dimentions[1] = 600;
        }else
        {
            dimentions[0] = 60;
            dimentions[1] = 220;
        }
        troopItems = GameManager.GetInstance.troopItems;
        for (int i = 0; i < troopItems.Length; i++)
        {
            // On a wide screen, slot 2 lands at -280 + 2 * 85 = -110.
            troopItems[i].transform.localPosition = new Vector3(posStart + i * space,0,0);
        }
    }

    public void InitResolution()
    {
        float width = Screen.width;
        float height = Screen.height;

        float ratio = width / height;
        float posBuildPanel = 4.24f;
        float posButton = -0.61f;
        if (ratio > 1.51f)
        {
            posBuildPanel = 4.78f;
            posButton = -1.01f;
        }
        
        // Only x changes: y is kept and z is forced to 0. Both panels share one x, and both
        // buttons share another.
        BattleManager.GetInstance.panelItem.position = new Vector3(posBuildPanel, BattleManager.GetInstance.panelItem.position.y, 0);
        BattleManager.GetInstance.panelRemove.position = new Vector3(posBuildPanel, BattleManager.GetInstance.panelRemove.position.y, 0);
        BattleManager.GetInstance.btnHistory.transform.position = new Vector3(posButton, BattleManager.GetInstance.btnHistory.transform.position.y, 0);
        BattleManager.GetInstance.btnFight.transform.position = new Vector3(posButton, BattleManager.GetInstance.btnFight.transform.position.y, 0);
    }

    public float[] GetDimentionTouch()
    {
        return dimentions;
    }
}
