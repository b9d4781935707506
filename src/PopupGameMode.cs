/*
 * Runs the briefing popup shown before a level. Show slides it into place, blocks other input,
 * fills two objective lines from the star tasks and lays out icons for the level's enemies and the
 * unlocked troops, five to a row. Either play control closes the popup and hands over to the
 * start-of-game notice, while the back button restores normal time and loads the home scene.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopupGameMode : MonoBehaviour {

	public tk2dTextMesh txtDescription; 
    
    public tk2dSprite iconTroop; 
    public tk2dSprite iconEnemy; 

    public GameObject parentEnemy;
    public GameObject parentTroop;

    public GameObject fade;

    public tk2dSprite icon01;
    public tk2dSprite icon02;

    public tk2dTextMesh des01;
    public tk2dTextMesh des02;

    public tk2dButton buttonBack;
    public tk2dButton textPlay;
    public tk2dButton buttonPlay;

    private static PopupGameMode instance;
    public static PopupGameMode GetInstance {
        get {
            if (instance == null) { instance = FindObjectOfType<PopupGameMode>(); }
            return instance;
        }
    }

    /// <summary>
    /// Listeners are attached once here, and the description text pulses between its starting scale
    /// and 1.2 times for as long as the object lives.
    /// </summary>
    void Awake() {
        UIUtils.RegisterButtonListener(buttonBack, OnClickBack);
        UIUtils.RegisterButtonListener(textPlay, OnClickPlayGame);
        UIUtils.RegisterButtonListener(buttonPlay, OnClickButtonPlayGame);
        LeanTween.scale(txtDescription.gameObject, Vector3.one * 1.2f, 2f).setLoopPingPong();
    }

    void OnClickButtonPlayGame(tk2dButton source)
    {
        // Defers the start by 0.01 s through Invoke, which finds the method by its name string, so
        // StartGame must keep that name.
        Invoke("StartGame", 0.01f);
    }

    void StartGame()
    {
        OnClickStartGame();
    }

    void OnClickPlayGame(tk2dButton source)
    {
        OnClickStartGame();
    }

    void OnClickBack(tk2dButton source) {
        // Clears the tutorial flag and restores normal time before the scene change, since
        // Time.timeScale is global and loading a level does not reset it.
        TutorialGameManager.isRun = false;
        Time.timeScale = 1;
        Application.LoadLevel("HomeScene");
    }

    public void Show() {        
        fade.SetActive(true);
        GameManager.GetInstance.ShowBlock();
        // Moves the popup's local Y to 0 over one second with a spring ease, starting from
        // wherever it was placed.
        LeanTween.moveLocalY(gameObject, 0f, 1f).setEase(LeanTweenType.easeSpring);

        txtDescription.text = Language.MAIN_TOUCH_HERE_TO_CONTINUE;
        // The two icon methods create new icon instances on every call.
        LoadTask();
        AddIconEnemies();
        AddIconTroops();        
    }
    
    private void AddIconEnemies()
    {
        var details = GameManager.GetInstance.levelData.appearEnemies;
        List<TroopAI> appearEnemies = new List<TroopAI>();

        foreach (var enemy in details)
        {
            var troopai = ConfigGame.GetInstance.GetEnemyByNamePool(enemy);
            // Walls and towers are left out, so they get no icon.
            if (troopai.IsWall() || troopai.IsTower())
                continue;

            appearEnemies.Add(troopai);
        }

        float totalIcon = appearEnemies.Count;
        float iconsPerRow = 5;
        float columnSpacing = 75f;
        float rowSpacing = 100f;

        // Worked example: 7 enemies give Ceil(7 / 5) = 2 rows. Row 0 holds five icons at x = 0,
        // 0.75, 1.5, 2.25 and 3.0, and row 1 holds two icons at y = -1. With no enemies the row
        // count is 0 and nothing is created.
        int totalRow = (int)Mathf.Ceil(totalIcon/iconsPerRow);
        int totalAdded = 0;

        for (int i= 0; i < totalRow; i++) {
            for (int k = 0; k < iconsPerRow; k++) {
                var icon = Instantiate(iconEnemy.gameObject, Vector3.zero, transform.rotation) as GameObject;
                icon.transform.parent = parentEnemy.transform;
                var iconSprite = icon.GetComponent<tk2dSprite>();
                iconSprite.SetSprite(appearEnemies.ElementAt(totalAdded).name);
                icon.transform.localPosition = new Vector3(k * columnSpacing / 100f, -i * rowSpacing / 100f);
                totalAdded++;
                // Ends the last, partial row once every icon is placed; the outer loop then stops
                // because it has reached totalRow.
                if (totalAdded == totalIcon)
                {
                    break;
                }
            }
        }
    }

    private void AddIconTroops()
    {
        // Troops are sorted by ageIconTroop in ascending order, so the grid starts with the lowest
        // value and fills left to right, then downward.
        var appearTroops = ConfigGame.GetInstance.GetAllTroopUnLock().OrderBy(d => d.ageIconTroop).ToArray();

        float totalIcon = appearTroops.Length;
        float iconsPerRow = 5;
        float columnSpacing = 75f;
        float rowSpacing = 100f;

        int totalRow = (int)Mathf.Ceil(totalIcon / iconsPerRow);
        int totalAdded = 0;

        for (int i = 0; i < totalRow; i++)
        {
            for (int k = 0; k < iconsPerRow; k++)
            {
                var icon = Instantiate(iconTroop.gameObject, Vector3.zero, transform.rotation) as GameObject;
                icon.transform.parent = parentTroop.transform;
                var iconSprite = icon.GetComponent<tk2dSprite>();

                iconSprite.SetSprite(appearTroops.ElementAt(totalAdded).name);
                icon.transform.localPosition = new Vector3(k * columnSpacing / 100f, -i * rowSpacing/100f);
                totalAdded++;
                if (totalAdded == totalIcon)
                {
                    break;
                }
            }
        }        
    }

    private void LoadTask() {
        // Only the first two entries of taskHash are displayed, in icon01/des01 and icon02/des02;
        // any later entry is looked up but not shown.
        for (int i = 0; i < StarManager.GetInstance.taskHash.Count; i++) {
            StarData data = StarManager.GetInstance.starDict.SingleOrDefault(d => d.Key == StarManager.GetInstance.taskHash.ElementAt(i)).Value;
            if (i == 0) {
                icon01.SetSprite(data.iconName);
                // A "%" in the description is replaced by the text from TextFail. For task 5 with
                // a data value of 1 or less, the whole line becomes MAIN_DONT_LOSE_ANY_MINE
                // instead.
                string text = data.description.Replace("%", StarManager.GetInstance.TextFail(data));
                if (data.taskId == 5 && data.data <= 1) {
                    text = Language.MAIN_DONT_LOSE_ANY_MINE;
                }
                des01.text = text;
            }

            if (i == 1) {
                icon02.SetSprite(data.iconName);
                string text = data.description.Replace("%", StarManager.GetInstance.TextFail(data));
                if (data.taskId == 5 && data.data <= 1) {
                    text = Language.MAIN_DONT_LOSE_ANY_MINE;
                }
                des02.text = text;
            }
        }
    }
    public void OnClickStartGame() {
        // Both play controls end here: the fade and the popup are hidden before the start notice
        // is shown.
        fade.SetActive(false);
        gameObject.SetActive(false);
        SoundTrackManager.GetInstance.PLayButtonClick();
        NoticeGame.GetInstance.ShowDescriptionStart();        
    }
}
