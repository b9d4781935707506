/*
 * Keeps a persistent singleton that adds one stamina point every stamina_refresh seconds up to
 * max_stamina. It also runs a 20-second countdown that ends online fighting and loads the home
 * scene. The instance is created on first access and survives scene loads. The static stamina
 * settings must be assigned before StartTimer runs.
 */
using System;
using System.Collections;
using RenbeDor;
using UnityEngine;
using Object = UnityEngine.Object;

public class StaminaTimer : MonoBehaviour
{
    private static StaminaTimer instance;

    public static StaminaTimer GetInstance
    {
        get
        {
            if (instance == null)
            {
				GameObject go = new GameObject("[StaminaTimer]");
				go.AddComponent<StaminaTimer>();
                instance = go.GetComponent<StaminaTimer>();							
				DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    private int time;
    public static BattleData.Stamina stamina;

    public void StartTimer()
    {
        if (BattleUtils.currentStamina >= stamina.max_stamina)
        {
            return;
        }
        // A nonzero time means a cycle is already counting, so the call leaves it running.
        if (time <= 0)
        {
            StopCoroutine("AddStamina");
            StartCoroutine("AddStamina");
        }
    }

    private IEnumerator AddStamina()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            time++;
            // Example: with stamina_refresh 60, every 60 one-second ticks add one point and reset
            // the counter.
            if (time == stamina.stamina_refresh)
            {
                BattleUtils.currentStamina++;
                time = 0;
                if (BattleUtils.currentStamina >= stamina.max_stamina)
                {
                    StopCoroutine("AddStamina");
                }
                if(BattlePanelUI.GetInstance != null)
                {
                    BattlePanelUI.GetInstance.UpdateStamina();
                }
            }
        }
    }

    public void AwaitNetwork()
    {
        // Stopping any pending countdown first makes repeated calls restart the 20 seconds instead
        // of stacking them.
        DestroyAwait();
        StartCoroutine("Disconnect");
    }

    private IEnumerator Disconnect()
    {
        yield return new WaitForSeconds(20);
        BattleFight.IsFightOnline = false;
        Application.LoadLevel("HomeScene");
    }

    public void DestroyAwait()
    {
        StopCoroutine("Disconnect");
    }

    public void ShowHint()
    {
        if (!ConnectionManager.Instance.isOnline)
        {
            HintSystem.Instance.ShowHint(Language.NO_CONNECTION, Vector3.zero, 1f, 20, 500);
        }
    }
}
