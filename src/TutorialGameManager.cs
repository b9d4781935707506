/*
 * Drives step-by-step guided tutorials for levels 1, 4 and 7 and for a battle arena, as a chain of
 * steps keyed by integer ids. NextTutorial stores the current id in indexTutorial and starts that
 * step's visuals: a sliding helper character with text, a bobbing arrow, or a looping hand drag
 * over a named scene object. Player input comes back through ActionButtonOnClick for clicks and
 * ActionComplete for drags, which pick a reset method from the current id; the reset usually
 * undoes the step's visuals and calls NextTutorial with the following id, often after a short
 * delay. While an arrow or hand is shown, the target's BoxCollider and transform are shifted on z
 * and later restored, with only one object tracked at a time in goActive. Passed tutorials are
 * recorded as a ';'-separated id list in PlayerPrefs.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static entry points reach the scene's instance through GetInstance, and every step method reads
/// or writes the shared step state below.
/// </summary>
public class TutorialGameManager : MonoBehaviour
{
    /// <summary>
    /// Helper character whose x is tweened on and off screen by ShowSupporter and HideSupporter.
    /// </summary>
    public Transform supporter;
    // Tutorial #1
    public tk2dTextMesh txtDescription;
    /// <summary>
    /// Pointer placed one unit above the object named in ShowArrow; HideArrow cancels its tweens
    /// and deactivates it.
    /// </summary>
    public Transform arrow;
    /// <summary>
    /// Overlay switched on when the supporter appears and off only after HideSupporter's slide-out
    /// finishes.
    /// </summary>
    public GameObject fade;
    /// <summary>
    /// Sprite that ShowHandDrag loops from a target object toward a destination.
    /// </summary>
    public GameObject handDrag;
    /// <summary>
    /// Prefab instantiated as a child of the battle attack button by ShowArrowToClickAttackButton.
    /// </summary>
    public GameObject arrowNGUI;

    /// <summary>
    /// Set true when the level 7 tutorial begins, and back to false when it ends or when the battle
    /// tutorial ends or is reset.
    /// </summary>
    public static bool isAction;
    /// <summary>
    /// Set true only when the battle tutorial begins; each tutorial's closing step clears it once
    /// the supporter has left, and ResetTutorialBattle clears it at once.
    /// </summary>
    public static bool isRun;

    /// <summary>
    /// Cleared to 0 whenever the battle tutorial ends or is reset; nothing here assigns another
    /// value.
    /// </summary>
    public static int battleTypeTut;
    
    /// <summary>
    /// Level numbers compared against GameManager.currentLevel in ShowTutorial to choose which
    /// tutorial starts; TUTORIAL_BATTLE is the id PassTutorial saves once the battle tutorial is
    /// passed.
    /// </summary>
    public const int TUTORIAL_01 = 1;
    public const int TUTORIAL_04 = 4;
    public const int TUTORIAL_07 = 7;
    public const int TUTORIAL_BATTLE = 1000;

    /// <summary>
    /// Values written into a collider centre's z: ChangeZBoxCollider uses CHANGE offline and
    /// CHANGE_BATTLE during an online fight, and RemoveTroop uses CHANGE_BATTLE for the remove
    /// panel.
    /// </summary>
    public const int Z_INDEX_BOX_BLOCK = -2;
    public const int Z_INDEX_BOX_CHANGE = -3;
    public const int Z_INDEX_BOX_CHANGE_BATTLE = -7;

    /// <summary>
    /// Level 1 step ids. After the intro they run in the order 100, 0, 1, 2, 3, 4, so the numeric
    /// order is not the play order.
    /// </summary>
    public const int SHOW_NAVIGATE_TUT = 0;
    public const int SHOW_DRAG_MAP = 1;
    public const int SHOW_DRAG_TROOP = 2;
    public const int SHOW_UPGRADE_AGE = 3;
    public const int SHOW_FINISH_LEVEL_01 = 4;
    public const int SHOW_DESCRIPTION_5_LINE = 100;

    // Tutorial #4
    public const int SHOW_SCROLL_MAP_TO_ENEMY = 5;
    /// <summary>
    /// Level 4 steps run in numeric order, 5 through 10.
    /// </summary>
    public const int SHOW_DESCRIPTION_DRAG_MAGIC = 6;
    public const int SHOW_DRAG_MAGIC = 7;
    public const int SHOW_SCROLL_MAP_TO_BEGIN = 8;
    public const int SHOW_DRAG_TROOP_LEVEL02 = 9;
    public const int SHOW_END_TUTORIAL_LEVEL_02 = 10;

    // Tutorial #7
    public const int SHOW_CLICK_TROOP = 11;
    /// <summary>
    /// Level 7 steps run 11, 12, 13, then 101, 14, 15, then 102, 16, 17, 18, 19; the 100-range ids
    /// are supporter-only description steps placed between click steps.
    /// </summary>
    public const int SHOW_CLICK_BUTTON_ADD_TROOP = 12;
    public const int SHOW_CLICK_FINISH_NOW = 13;
    public const int SHOW_CLICK_MINE_GOLD = 14;
    public const int SHOW_CLICK_BUILD_MINE_GOLD = 15;
    public const int SHOW_CLICK_UPGRADE_MINE_GOLD = 16;
    public const int SHOW_CLICK_PRESS_UPGRADE_MINE_GOLD = 17;
    public const int SHOW_DRAG_TROOP_LEVEL03 = 18;
    public const int SHOW_END_TUTORIAL_LEVEL_03 = 19;

    public const int SHOW_DESCRIPTION_BUILD_MINE = 101;
    public const int SHOW_DESCRIPTION_UPGRADE_MINE = 102;

    // Tutorial Battle
    public const int BATTLE_TUT_FIGHT = 1001;
    /// <summary>
    /// NextTutorial has no case for BATTLE_TUT_DRAG_TROOP_STONE_AGE; DragTroopToBattleMapStoneAge
    /// assigns that id itself.
    /// </summary>
    public const int BATTLE_TUT_DRAG_TROOP_STONE_AGE = 1002;
    public const int BATTLE_TUT_NEXT_AGE = 1003;
    public const int BATTLE_TUT_DRAG_TROOP_TOOL_AGE = 1004;
    public const int BATTLE_TUT_REMOVE_TROOP = 1005;
    public const int BATTLE_TUT_FIGHT_NEXT = 1006;

    /// <summary>
    /// Working copy of the target collider's centre with only z replaced.
    /// </summary>
    Vector3 centerBox;
    /// <summary>
    /// The target collider's centre before ChangeZBoxCollider changed it; ReserZBoxCollider writes
    /// it back, so only the most recently saved value survives.
    /// </summary>
    Vector3 centerBoxBegin;
    /// <summary>
    /// Scratch vectors reused across calls. Components a method never assigns keep their previous
    /// value, so posSupporter.z, posArrow.z and posHandDrag.z stay 0 and those objects are always
    /// placed at z 0.
    /// </summary>
    Vector3 posSupporter;
    Vector3 posArrow;
    Vector3 posHandDrag;
    Vector3 posZ;

    /// <summary>
    /// Clicks counted during SHOW_CLICK_BUTTON_ADD_TROOP; it goes back to 0 when the fourth click
    /// arrives.
    /// </summary>
    int numberCount;
    /// <summary>
    /// Id of the current step, set by NextTutorial (or directly for the stone-age drag) and set to
    /// -1 when level 7 or the battle tutorial ends; both dispatchers switch on it.
    /// </summary>
    int indexTutorial;

    /// <summary>
    /// The one object whose collider and position ChangeZBoxCollider last changed. A second call
    /// before ReserZBoxCollider replaces it, and the first object stays shifted.
    /// </summary>
    GameObject goActive;
    /// <summary>
    /// Markers created by ShowNavigateTut, one per spawn point.
    /// </summary>
    List<GameObject> navigates = new List<GameObject>();

    /// <summary>
    /// Finds the scene's TutorialGameManager on first use and caches it in the static field; it
    /// returns null if the scene has none.
    /// </summary>
    public static TutorialGameManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<TutorialGameManager>();
            }
            return instance;
        }
    }

    static TutorialGameManager instance = null;
    /// <summary>
    /// The "_Tutorial" scene object looked up in Start; while it is null, the static ShowTutorial,
    /// ActionButtonOnClick and ActionComplete return without doing anything.
    /// </summary>
    static GameObject _tutorial;

    void Start()
    {
        _tutorial = GameObject.Find("_Tutorial");
    }

    /// <summary>
    /// The named object must exist in the scene. If it has a BoxCollider, the method saves the
    /// collider's centre and moves it to z -7 online or -3 offline, and moves the object itself to
    /// z 0 online or -10 offline, keeping x and y. Example: offline, a centre of (1, 2, 0) becomes
    /// (1, 2, -3).
    /// </summary>
    public void ChangeZBoxCollider(string name)
    {        
        goActive = GameObject.Find(name);
        if (goActive.GetComponent<BoxCollider>())
        {
            var box = goActive.GetComponent<BoxCollider>();
            centerBoxBegin = box.center;
            // The new centre keeps the collider's own x and y; only z changes.
            centerBox = centerBoxBegin;
            centerBox.z = BattleFight.IsFightOnline ? Z_INDEX_BOX_CHANGE_BATTLE : Z_INDEX_BOX_CHANGE;
            box.center = centerBox;

            posZ.x = goActive.transform.position.x;
            posZ.y = goActive.transform.position.y;
            posZ.z = BattleFight.IsFightOnline ? 0f : -10;
            goActive.transform.position = posZ;            
        }
    }

    /// <summary>
    /// Undoes ChangeZBoxCollider for goActive: it restores the saved centre and sets the object's z
    /// to 0 in both modes. It does nothing if no object has been shifted yet.
    /// </summary>
    public void ReserZBoxCollider()
    {
        if (goActive == null) return;
        var box = goActive.GetComponent<BoxCollider>();        
        box.center = centerBoxBegin;   
             
        posZ.x = goActive.transform.position.x;
        posZ.y = goActive.transform.position.y;
        posZ.z = 0f;
        goActive.transform.position = posZ;
    }

    /// <summary>
    /// Shows the supporter.
    /// </summary>
    /// <param name="txt">Text.</param>
    /// <param name="direction">Direction.</param>
    /// <param name="callback">Callback.</param>
    public void ShowSupporter(string txt, DirectionSupporter direction, Action callback)
    {
        // Raises the input block of BattleManager while an online fight runs, otherwise of
        // GameManager.
        if(BattleFight.IsFightOnline) {
        BattleManager.GetInstance.ShowBlock();
        }else {
            GameManager.GetInstance.ShowBlock();
        }
        fade.SetActive(true);
        txtDescription.text = txt;
        // Each case jumps the supporter off screen, then tweens x onto the screen over 1 second
        // with a spring ease: left goes from -15 to -3, right from 6 to 3.5. The callback runs
        // only when that tween completes. A direction matching neither case shows the text but
        // never calls back.
        switch (direction)
        {
            case DirectionSupporter.LeftToScreen:
                posSupporter.x = -15;
                posSupporter.y = supporter.position.y;
                supporter.position = posSupporter;
                LeanTween.moveX(supporter.gameObject, -3f, 1f).setOnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }).setEase(LeanTweenType.easeSpring);
                break;

            case DirectionSupporter.RightToScreen:
                posSupporter.x = 6;
                supporter.position = posSupporter;
                LeanTween.moveX(supporter.gameObject, 3.5f, 1f).setOnComplete(() =>
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }).setEase(LeanTweenType.easeSpring);
                break;
        }
    }

    /// <summary>
    /// Hides the supporter.
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="callback">Callback.</param>
    public void HideSupporter(DirectionSupporter direction, Action callback)
    {
        // Holds for 1.8 seconds. Together with ShowSupporter's 1-second entry, a show-then-hide
        // pair takes 1 + 1.8 + 1 = 3.8 seconds before its callback runs.
        HideSupporter(direction, 1.8f, callback);
    }

    /// <summary>
    /// Hides the supporter.
    /// </summary>
    /// <param name="direction">Direction.</param>
    /// <param name="time">Time.</param>
    /// <param name="callback">Callback.</param>
    public void HideSupporter(DirectionSupporter direction, float time, Action callback)
    {
        // Waits time seconds, then slides out over 1 second to the same off-screen x used on
        // entry. The fade is turned off and the callback run only after the slide ends.
        switch (direction)
        {
            case DirectionSupporter.LeftToScreen:
                LeanTween.moveX(supporter.gameObject, -15f, 1f).setDelay(time).setOnComplete(() =>
                {                    
                    fade.SetActive(false);
                    if (callback != null)
                    {
                        callback();
                    }
                }).setEase(LeanTweenType.linear);

                break;

            case DirectionSupporter.RightToScreen:
                LeanTween.moveX(supporter.gameObject, 6f, 1f).setDelay(time).setOnComplete(() =>
                {
                    fade.SetActive(false);
                    if (callback != null)
                    {
                        callback();
                    }
                }).setEase(LeanTweenType.linear);

                break;
        }
    }

    /// <summary>
    /// Shows the arrow.
    /// </summary>
    /// <param name="name">Name.</param>
    public void ShowArrow(string name)
    {
        // ChangeZBoxCollider runs before the null check below, so the named object has to exist.
        ChangeZBoxCollider(name);
        arrow.gameObject.SetActive(true);
        if(BattleFight.IsFightOnline) {
            BattleManager.GetInstance.ShowBlock();
        }else {
            GameManager.GetInstance.ShowBlock();
        }
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            // Example: a target at (2, -1) puts the arrow at (2, 0), and the ping-pong moves it
            // between y 0 and -0.5 every 0.5 seconds until HideArrow cancels it.
            posArrow.y = go.transform.position.y + 1f;
            posArrow.x = go.transform.position.x;
            arrow.position = posArrow;

            LeanTween.moveY(arrow.gameObject, posArrow.y - 0.5f, 0.5f).setLoopPingPong();
        }
    }

    /// <summary>
    /// Hides the arrow.
    /// </summary>
    public void HideArrow()
    {
        // Cancels every tween on the arrow, including the endless ping-pong that ShowArrow
        // started.
        LeanTween.cancel(arrow.gameObject);
        arrow.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Shows the hand drag.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="pos">Position.</param>
    public void ShowHandDrag(string name, Vector3 pos)
    {
        if(BattleFight.IsFightOnline) {
            BattleManager.GetInstance.ShowBlock();
        }else {
            GameManager.GetInstance.ShowBlock();
        }
        // The block is raised before the target's collider is shifted.
        ChangeZBoxCollider(name);
        handDrag.SetActive(true);
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            // Only x and y come from the target. setLoopClamp replays the 1.5-second move from the
            // start each cycle, which repeats the drag gesture toward pos.
            posHandDrag.y = go.transform.position.y;
            posHandDrag.x = go.transform.position.x;
            handDrag.transform.position = posHandDrag;
            LeanTween.move(handDrag, pos, 1.5f).setLoopClamp();
        }
    }

    /// <summary>
    /// Hides the hand drag.
    /// </summary>
    public void HideHandDrag()
    {
        // Stops the looping move before hiding the hand.
        LeanTween.cancel(handDrag);
        handDrag.SetActive(false);
    }

    public void ShowBeginTutorialLevel01()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_01, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_DESCRIPTION_5_LINE);
            });
        });
    }

    public void ShowDescription5Line()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_02, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_NAVIGATE_TUT);
            });
        });
    }

    public Transform navigateTut;
    // Show #1 Navigate
    public void ShowNavigateTut()
    {
        // Creates one hidden marker per entry in Utils.spawns, parents it to its spawn and keeps
        // it in navigates.
        foreach (GameObject spawn in Utils.spawns)
        {
            GameObject goNavigate = Instantiate(navigateTut.gameObject, spawn.transform.position, Quaternion.identity) as GameObject;
            goNavigate.transform.parent = spawn.transform;
            goNavigate.SetActive(false);
            navigates.Add(goNavigate);
        }

        for (int i = 0; i < navigates.Count; i ++)
        {
            // Marker i appears at 0.5 + 0.5 * i seconds, so the first five appear at 0.5, 1.0,
            // 1.5, 2.0 and 2.5.
            StartCoroutine(DisplayNavigate(navigates[i], i * 0.5f + 0.5f));
        }
    }

    IEnumerator DisplayNavigate(GameObject go, float time)
    {
        yield return new WaitForSeconds(time);

        // Each marker hides all the others before it shows itself, so only one is visible at a
        // time.
        foreach (var item in navigates)
        {
            item.SetActive(false);
        }

        go.SetActive(true);

        // Only the coroutine scheduled at 2.5 seconds (i = 4) ends the step: one second later it
        // destroys the markers and moves to SHOW_DRAG_MAP. This step therefore advances only with
        // at least five spawns. The exact float compare holds because 4 * 0.5 + 0.5 is exactly
        // 2.5.
        if (time == 2.5f)
        {
            LeanTween.delayedCall(1f, () => 
            {
                foreach (var item in navigates)
                {
                    Destroy(item);
                }

                NextTutorial(SHOW_DRAG_MAP);
            });
        }
    }

    public void ShowDragMap()
    {
        // Scrolls to the map's end over 2 seconds, waits 0.5, scrolls back over 2 seconds, then
        // starts the troop drag; no input is awaited during this step.
        GameManager.GetInstance.mapHandler.ScrollToEndCallback(2f,() =>
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                GameManager.GetInstance.mapHandler.ScrollToBeginCallback(2f, () =>
                {
                    NextTutorial(SHOW_DRAG_TROOP);
                });
            });
        });
    }

    public void ShowDragTroop()
    {
        // The hand loops from the named troop toward the world origin; ActionComplete with
        // SHOW_DRAG_TROOP resets it.
        ShowHandDrag("bow_man(Clone)001", Vector3.zero);
    }

    /// <summary>
    /// Restores the troop's collider, hides the hand and, 0.5 seconds later, moves to the upgrade
    /// step.
    /// </summary>
    public void ResetDragTroop()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(SHOW_UPGRADE_AGE);
        });
    }

    public void ShowUpgradeAge()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_03, DirectionSupporter.LeftToScreen, () =>
        {
            // Holds for 4.35 seconds instead of the default 1.8 before the supporter leaves and
            // the arrow points at _ButtonAge.
            HideSupporter(DirectionSupporter.LeftToScreen, 4.35f, () =>
            {
                ShowArrow("_ButtonAge");
            });
        });
    }

    /// <summary>
    /// Reached through ActionComplete; ActionButtonOnClick has already hidden the arrow for this
    /// step.
    /// </summary>
    public void ResetUpgradeAge()
    {
        ReserZBoxCollider();
        NextTutorial(SHOW_FINISH_LEVEL_01);
    }

    public void ShowEndTutorialLevel01()
    {        
        ShowSupporter(Language.MAIN_TUTORIAL_04, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                // Last level 1 step: once the supporter has left, it releases the level block and
                // clears isRun. indexTutorial stays at SHOW_FINISH_LEVEL_01, which neither
                // dispatcher handles.
                GameManager.GetInstance.HideBlock();
                isRun = false;
            });
        });
    }

    public void ShowBeginTutorialLevel02()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_05, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_SCROLL_MAP_TO_ENEMY);
            });
        });
    }

    // 4-#5
    public void ShowScrollMapToEnemy()
    {
        // Scrolls to the map's end over 1.5 seconds, then describes the magic drag.
        GameManager.GetInstance.mapHandler.ScrollToEndCallback(1.5f, () =>
        {
            NextTutorial(SHOW_DESCRIPTION_DRAG_MAGIC);
        });
    }

    // 4-#6
    public void ShowDescriptionDragMagic()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_06, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_DRAG_MAGIC);
            });
        });
    }

    // 4-#7
    public void ShowDragMagic()
    {
        // The hand loops from _MagicFire toward the origin; ActionComplete with SHOW_DRAG_MAGIC
        // resets it.
        ShowHandDrag("_MagicFire", Vector3.zero);
    }

    public void ResetDragMagic()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(SHOW_SCROLL_MAP_TO_BEGIN);
        });
    }

    // 4-#8
    public void ShowScrollMapToBegin()
    {
        // Scrolls back to the start over 1.5 seconds before the level 4 troop drag.
        GameManager.GetInstance.mapHandler.ScrollToBeginCallback(1.5f, () =>
        {
            NextTutorial(SHOW_DRAG_TROOP_LEVEL02);
        });
    }

    // 4-#9
    public void ShowDragTroopLevel02()
    {
        ShowHandDrag("bow_man(Clone)001", Vector3.zero);
    }

    public void ResetDragTroopLevel02()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(SHOW_END_TUTORIAL_LEVEL_02);
        });
    }

    public void ShowEndTutorialLevel02()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_07, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                GameManager.GetInstance.HideBlock();
                isRun = false;
            });
        });
    }

    // 7-#1
    public void ShowBeginTutorialLevel03()
    {
        // Set before the intro supporter appears; ShowEndTutorialLevel03 clears it.
        isAction = true;
        ShowSupporter(Language.MAIN_TUTORIAL_08, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_CLICK_TROOP);
            });
        });
    }

    // 7-#2 Click troop
    public void ShowClickTroop()
    {
        // Each click step points the arrow at an object. ActionButtonOnClick with the matching id
        // calls the reset, which restores the collider, hides the arrow and moves on immediately,
        // with no delay.
        ShowArrow("bow_man(Clone)001");
    }

    public void ResetClickTroop()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_CLICK_BUTTON_ADD_TROOP);
    }

    // 7-#3 Click button add troop
    public void ShowClickButtonAddTroop()
    {          
        ShowArrow("_ButtonAdd");
    }

    /// <summary>
    /// Reached only on the fourth click. It also hides GameManager's button group before moving on.
    /// </summary>
    public void HideClickButtonAddTroop()
    {
        ReserZBoxCollider();
        HideArrow();
        GameManager.GetInstance.HideButtonGroup();
        NextTutorial(SHOW_CLICK_FINISH_NOW);
    }

    // 7-#4 Click finish now
    public void ShowClickFinishNow()
    {
        ShowArrow("_ButtonFinishNow");
    }

    public void ResetClickFinishNow()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_DESCRIPTION_BUILD_MINE);
    }

    // 7-#5 Description Build Mine Gold
    public void ShowDescriptionBuildMine()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_09, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_CLICK_MINE_GOLD);
            });
        });
    }

    // 7-#6 Click mine Gold
    public void ShowClickMineGold()
    {
        // The same nav_food(Clone) object is the target again in ShowClickUpgradeMineGold.
        ShowArrow("nav_food(Clone)");
    }

    public void ResetClickMineGold()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_CLICK_BUILD_MINE_GOLD);
    }

    // 7-#7 Click button Build Mine Gold
    public void ShowClickBuildMineGold()
    {        
        // The build step and the press-upgrade step both point at _ButtonBuildAndUpgrade.
        ShowArrow("_ButtonBuildAndUpgrade");
    }

    public void ResetClickBuildMineGold()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_DESCRIPTION_UPGRADE_MINE);
    }

    // 7-#8 Description upgrade level
    public void ShowDescriptionUpgradeMine()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_10, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                NextTutorial(SHOW_CLICK_UPGRADE_MINE_GOLD);
            });
        });
    }

    // 7-#9 Click mine Gold to upgrade
    public void ShowClickUpgradeMineGold()
    {
        // Waits 0.2 seconds before pointing the arrow at the mine.
        LeanTween.delayedCall(0.2f, () =>
        {
            ShowArrow("nav_food(Clone)");
        });
    }

    public void ResetClickUpgradeMineGold()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_CLICK_PRESS_UPGRADE_MINE_GOLD);
    }

    // 7-#10 Click upgrade press mine Gold
    public void ShowClickUpgradePressMineGold()
    {
        ShowArrow("_ButtonBuildAndUpgrade");
    }

    public void ResetClickUpgradePressMineGold()
    {
        ReserZBoxCollider();
        HideArrow();
        NextTutorial(SHOW_DRAG_TROOP_LEVEL03);
    }

    // 7-#11
    public void ShowDragTroopLevel03()
    {
        ShowHandDrag("bow_man(Clone)001", Vector3.zero);
    }

    public void ResetDragTroopLevel03()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(SHOW_END_TUTORIAL_LEVEL_03);
        });
    }

    public void ShowEndTutorialLevel03()
    {
        ShowSupporter(Language.MAIN_TUTORIAL_11, DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                GameManager.GetInstance.HideBlock();
                isRun = false;
            });
        });

        // These run immediately, not in the supporter callback, so while the farewell plays
        // indexTutorial is already -1 and clicks or drags match no step.
        indexTutorial = -1;
        isAction = false;
    }

    public void ShowBeginTutorialBattle()
    {
        // The only place that sets isRun to true.
        isRun = true;

        ShowSupporter("Welcome to battle arena", DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                // Releases BattleManager's block, then starts BATTLE_TUT_FIGHT.
                BattleManager.GetInstance.HideBlock();
                NextTutorial(BATTLE_TUT_FIGHT);
            });
        });
    }

    public void ClickButtonFight()
    {
        // Neither dispatcher has a case for BATTLE_TUT_FIGHT, so moving past it takes a direct
        // call such as DragTroopToBattleMapStoneAge, which sets its own id.
        ShowArrow("ButtonFight");
    }

    public void ShowArrowToClickAttackButton()
    {
        // Needs an object named ButtonAttack. The arrow is parented to it at local (0, 60, 0) with
        // unit scale, and bobs between local y 60 and 110 every 0.8 seconds.
        GameObject goDumyAttack = GameObject.Find("ButtonAttack");
        GameObject goArrow = Instantiate(arrowNGUI, goDumyAttack.transform.position, Quaternion.identity) as GameObject;
        goArrow.transform.parent = goDumyAttack.transform;
        goArrow.transform.localScale = Vector3.one;
        goArrow.transform.localPosition = new Vector3(0f, 60f, 0f);

        LeanTween.moveLocalY(goArrow, goArrow.transform.localPosition.y + 50f, 0.8f).setLoopPingPong();
    }

    public void DragTroopToBattleMapStoneAge()
    {
        // Set directly because NextTutorial has no case for this id; it lets ActionComplete route
        // the finished drag to ResetDragTroopToBattleMapStoneAge.
        indexTutorial = BATTLE_TUT_DRAG_TROOP_STONE_AGE;
        // Uses the first element of the elementCheckList entry keyed 0 as the drag destination.
        // SingleOrDefault expects at most one such entry, and the entry must exist with at least
        // one element for ElementAt(0) to succeed.
        Transform iconTroop = BattleManager.GetInstance.elementCheckList.Where(d => d.Key == 0).SingleOrDefault().Value.ElementAt(0).transform;
        ShowHandDrag("bow_man(Clone)_icon", iconTroop.position);
    }

    public void ResetDragTroopToBattleMapStoneAge()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(BATTLE_TUT_NEXT_AGE);
        });
    }

    public void NextToolAge()
    {        
        ShowArrow("ButtonNext");
    }

    /// <summary>
    /// Restores the Next button's collider, hides the arrow, then starts the tool-age drag after
    /// 0.4 seconds.
    /// </summary>
    public void ResetClickNextToolAge()
    {
        ReserZBoxCollider();
        HideArrow();
        LeanTween.delayedCall(0.4f, () =>
        {
            NextTutorial(BATTLE_TUT_DRAG_TROOP_TOOL_AGE);
        });
    }

    public void DragTroopToBattleMapToolAge()
    {
        // Same lookup as the stone-age step, but with key 1 and the axe_man icon; here the step id
        // comes from NextTutorial.
        Transform iconTroop = BattleManager.GetInstance.elementCheckList.Where(d => d.Key == 1).SingleOrDefault().Value.ElementAt(0).transform;
        ShowHandDrag("axe_man(Clone)_icon", iconTroop.position);
    }

    public void ResetDragTroopToBattleMapToolAge()
    {
        ReserZBoxCollider();
        HideHandDrag();
        LeanTween.delayedCall(0.5f, () =>
        {
            NextTutorial(BATTLE_TUT_REMOVE_TROOP);
        });
    }

    public void RemoveTroop()
    {
        // Takes the first BattleTroopDrag that FindObjectsOfType returns, so at least one must
        // exist. The hand loops from that troop to panelItem's position.
        BattleTroopDrag battleTroopAxeMan = FindObjectsOfType<BattleTroopDrag>()[0];
        ShowHandDrag(battleTroopAxeMan.name, BattleManager.GetInstance.panelItem.position);

        // Moves panelRemove's collider to z -7 while keeping x and y; ResetRemoveTroop puts it
        // back.
        BoxCollider boxPanelItem = BattleManager.GetInstance.panelRemove.GetComponent<BoxCollider>();
        boxPanelItem.center = new Vector3(boxPanelItem.center.x, boxPanelItem.center.y, Z_INDEX_BOX_CHANGE_BATTLE);
    }

    public void ResetRemoveTroop()
    {
        ReserZBoxCollider();
        HideHandDrag();

        BoxCollider boxPanelItem = BattleManager.GetInstance.panelRemove.GetComponent<BoxCollider>();
        // Writes z 0 rather than a saved value.
        boxPanelItem.center = new Vector3(boxPanelItem.center.x, boxPanelItem.center.y, 0f);

        NextTutorial(BATTLE_TUT_FIGHT_NEXT);
    }

    public void ClickButtonFightNext()
    {
        // Records the pass locally every time. Online, it also flags battleDataMain and saves it
        // through BattleUtils, before the arrow points at ButtonFight again.
        PassTutorial(TUTORIAL_BATTLE);
        if (BattleFight.IsFightOnline)
        {
            BattleManager.GetInstance.battleDataMain.pass_tutorial = 1;
            BattleUtils.GetInstance.SaveChange(BattleManager.GetInstance.battleDataMain);
        }
        ShowArrow("ButtonFight");
    }

    /// <summary>
    /// Clears the step and static state in one go without touching visuals or blocks.
    /// </summary>
    public void ResetTutorialBattle()
    {
        isRun = false;
        indexTutorial = -1;
        isAction = false;
        battleTypeTut = 0;
    }

    public void ShowEndTutorialLevelBattle()
    {
        ShowSupporter("Thank you", DirectionSupporter.LeftToScreen, () =>
        {
            HideSupporter(DirectionSupporter.LeftToScreen, () =>
            {
                BattleManager.GetInstance.HideBlock();
                isRun = false;
            });
        });

        // Same immediate reset as at level 7's end, plus battleTypeTut.
        indexTutorial = -1;
        isAction = false;
        battleTypeTut = 0;
    }

    /// <summary>
    /// Stores the id before dispatching so both dispatchers see the new step; the parameter shadows
    /// the field, hence "this.". An id with no case is stored and nothing starts.
    /// </summary>
    public void NextTutorial(int indexTutorial)
    {
        this.indexTutorial = indexTutorial;
        switch (indexTutorial)
        {
            case SHOW_NAVIGATE_TUT:
                ShowNavigateTut();
                break;

            case SHOW_DRAG_MAP:
                ShowDragMap();
                break;

            case SHOW_DRAG_TROOP:
                ShowDragTroop();
                break;

            case SHOW_UPGRADE_AGE:
                ShowUpgradeAge();
                break;

            case SHOW_FINISH_LEVEL_01:
                ShowEndTutorialLevel01();
                break;

            case SHOW_SCROLL_MAP_TO_ENEMY:
                ShowScrollMapToEnemy();
                break;

            case SHOW_DESCRIPTION_DRAG_MAGIC:
                ShowDescriptionDragMagic();
                break;

            case SHOW_DRAG_MAGIC:
                ShowDragMagic();
                break;

            case SHOW_SCROLL_MAP_TO_BEGIN:
                ShowScrollMapToBegin();
                break;

            case SHOW_DRAG_TROOP_LEVEL02:
                ShowDragTroopLevel02();
                break;

            case SHOW_END_TUTORIAL_LEVEL_02:
                ShowEndTutorialLevel02();
                break;

            case SHOW_CLICK_TROOP:
                ShowClickTroop();
                break;

            case SHOW_CLICK_BUTTON_ADD_TROOP:
                ShowClickButtonAddTroop();
                break;

            case SHOW_CLICK_FINISH_NOW:
                ShowClickFinishNow();
                break;

            case SHOW_CLICK_MINE_GOLD:
                ShowClickMineGold();
                break;

            case SHOW_CLICK_BUILD_MINE_GOLD:
                ShowClickBuildMineGold();
                break;

            case SHOW_CLICK_UPGRADE_MINE_GOLD:
                ShowClickUpgradeMineGold();
                break;

            case SHOW_CLICK_PRESS_UPGRADE_MINE_GOLD:
                ShowClickUpgradePressMineGold();
                break;

            case SHOW_DRAG_TROOP_LEVEL03:
                ShowDragTroopLevel03();
                break;

            case SHOW_END_TUTORIAL_LEVEL_03:
                ShowEndTutorialLevel03();
                break;

            case SHOW_DESCRIPTION_5_LINE:
                ShowDescription5Line();
                break;

            case SHOW_DESCRIPTION_BUILD_MINE:
                ShowDescriptionBuildMine();
                break;

            case SHOW_DESCRIPTION_UPGRADE_MINE:
                ShowDescriptionUpgradeMine();
                break;
            // BATTLE
            case BATTLE_TUT_FIGHT:
                ClickButtonFight();
                break;

            case BATTLE_TUT_NEXT_AGE:
                NextToolAge();
                break;
            case BATTLE_TUT_DRAG_TROOP_TOOL_AGE:
                DragTroopToBattleMapToolAge();
                break;
            case BATTLE_TUT_REMOVE_TROOP:
                RemoveTroop();
                break;
            case BATTLE_TUT_FIGHT_NEXT:
                ClickButtonFightNext();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Called when a drag or the age upgrade finishes. The name is ignored and the current step
    /// alone picks the reset; an id with no case does nothing, so a drag outside these steps
    /// changes nothing.
    /// </summary>
    public void ActionComplete(string name)
    {
        switch (indexTutorial)
        {
            case SHOW_DRAG_TROOP:
                ResetDragTroop();
                break;

            case SHOW_UPGRADE_AGE:
                ResetUpgradeAge();
                break;

            case SHOW_DRAG_MAGIC:
                ResetDragMagic();
                break;

            case SHOW_DRAG_TROOP_LEVEL02:
                ResetDragTroopLevel02();
                break;

            case SHOW_DRAG_TROOP_LEVEL03:
                ResetDragTroopLevel03();
                break;

            case BATTLE_TUT_DRAG_TROOP_STONE_AGE:
                ResetDragTroopToBattleMapStoneAge();
                break;

            case BATTLE_TUT_DRAG_TROOP_TOOL_AGE:
                ResetDragTroopToBattleMapToolAge();
                break;

            case BATTLE_TUT_REMOVE_TROOP:
                ResetRemoveTroop();
                break;
        }
    }
    /// <summary>
    /// Click counterpart of ActionComplete, with the name also ignored. For SHOW_UPGRADE_AGE it
    /// only hides the arrow; advancing waits for ActionComplete.
    /// </summary>
    public void ActionButtonOnClick(string name)
    {
        switch (indexTutorial)
        {
            // Tut1
            case SHOW_UPGRADE_AGE:
                HideArrow();
                break;

            // Tut3            
            case SHOW_CLICK_TROOP:
                ResetClickTroop();
                break;

            case SHOW_CLICK_BUTTON_ADD_TROOP:
                // Example: clicks one to three only increase the count; the fourth calls
                // HideClickButtonAddTroop and sets the counter back to 0.
                numberCount++;
                if (numberCount == 4)
                {
                    HideClickButtonAddTroop();
                    numberCount = 0;
                }

                break;

            case SHOW_CLICK_FINISH_NOW:
                ResetClickFinishNow();
                break;

            case SHOW_CLICK_MINE_GOLD:
                ResetClickMineGold();
                break;

            case SHOW_CLICK_BUILD_MINE_GOLD:
                ResetClickBuildMineGold();
                break;

            case SHOW_CLICK_UPGRADE_MINE_GOLD:
                ResetClickUpgradeMineGold();
                break;

            case SHOW_CLICK_PRESS_UPGRADE_MINE_GOLD:
                ResetClickUpgradePressMineGold();
                break;

            // Battle            
            case BATTLE_TUT_NEXT_AGE:
                ResetClickNextToolAge();
                break;                       
        }
    }

    #region static member
    /// <summary>
    /// Starts the tutorial matching GameManager.currentLevel 1, 4 or 7; any other level, or a
    /// missing _Tutorial object, starts nothing.
    /// </summary>
    public static void ShowTutorial()
    {
        if (_tutorial == null) return;
        if (GameManager.GetInstance.currentLevel == TUTORIAL_01)
        {
            GetInstance.ShowBeginTutorialLevel01();
        }
        else if (GameManager.GetInstance.currentLevel == TUTORIAL_04)
        {
            GetInstance.ShowBeginTutorialLevel02();
        }
        else if (GameManager.GetInstance.currentLevel == TUTORIAL_07)
        {
            GetInstance.ShowBeginTutorialLevel03();
        }
    }

    /// <summary>
    /// Static wrapper guarded by _tutorial; it passes an empty name, which the instance method
    /// ignores.
    /// </summary>
    public static void ActionButtonOnClick()
    {
        if (_tutorial == null) return;
        GetInstance.ActionButtonOnClick(string.Empty);
    }

    /// <summary>
    /// Static wrapper guarded by _tutorial for finished drags; the empty name is ignored as well.
    /// </summary>
    public static void ActionComplete()
    {
        if (_tutorial == null) return;
        GetInstance.ActionComplete(string.Empty);
    }
    #endregion

    #region static function for save Tutorial
    /// <summary>
    /// PlayerPrefs key holding passed tutorial ids as text such as "1;4;1000".
    /// </summary>
    public const string HEROES_TUT_KEY = "heroes_tut_key";
    /// <summary>
    /// With nothing stored, it writes the id alone, e.g. "1000". Otherwise it appends ";id" only
    /// when the id is not already a token, so "1;4" becomes "1;4;1000" and a repeat leaves the text
    /// unchanged. Every write is followed by PlayerPrefs.Save.
    /// </summary>
    public static void PassTutorial(int tutorialId)
    {
        string currentSave = PlayerPrefs.GetString(HEROES_TUT_KEY);
        if (currentSave == string.Empty || currentSave == null)
        {
            currentSave += tutorialId;
            PlayerPrefs.SetString(HEROES_TUT_KEY, currentSave);
            PlayerPrefs.Save();
        }
        else
        {
            var data = currentSave.Split(';');
            if (!data.Contains(tutorialId.ToString()))
            {
                currentSave += ";" + tutorialId;
                PlayerPrefs.SetString(HEROES_TUT_KEY, currentSave);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Matches whole tokens after splitting on ';', so 1 is not found in "1000". An empty or absent
    /// key returns false.
    /// </summary>
    public static bool GetPassTutorial(int tutorialId)
    {
        var currentSave = PlayerPrefs.GetString(HEROES_TUT_KEY);
        if (currentSave == string.Empty) return false;

        var data = currentSave.Split(';');
        if (data.Contains(tutorialId.ToString())) return true;

        return false;
    }
    #endregion
}
