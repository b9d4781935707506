/*
 * Keeps the state that makes one unit pause along its move trace: an index into the trace array,
 * the stop x of the current entry and a seconds counter. TroopAI calls StopWalk for enemies or
 * StopWalkTroop for friendly units again and again; each call idles the unit near the stop column
 * until the counter reaches the entry's time, then plays walk and moves to the next entry. Time -1
 * stops the unit for good. IsAttack and isIce, set by TroopAI, suspend the checks; Reset clears
 * all for reuse.
 */
using UnityEngine;
using System.Collections;

public class TroopProcessAI : MonoBehaviour
{
    [HideInInspector] public bool IsAttack = false;
    [HideInInspector] public bool isIce = false;
	
	private Vector3 posStop;
	private Vector3 vectorZero = Vector3.zero;
	
	private int index = 0;
	private bool stopForever = false;
	
	private int currentX, stopX;
	private int timerRun = 0;
	private bool IsRunTimer = false;
	private WaitForSeconds wait = new WaitForSeconds(1);
	
	/// <summary>
	/// Runs once until Reset. The counter starts at the game timer, or at the define's spawnTime
	/// for a respawned unit, and Run adds one each second.
	/// </summary>
	private void StartTimer(bool isRespawn, LevelData.Enemy enemyDefine, LevelData.Troop troopDefine)
	{	
		if (IsRunTimer) {
			return;
		}
		
		IsRunTimer = true;
		timerRun = GameManager.GetInstance.gameTimer;
		
		if (isRespawn) {
			if (enemyDefine != null) {
				timerRun = (int) enemyDefine.spawnTime;
			}
			
			if (troopDefine != null) {
				timerRun = (int) troopDefine.spawnTime;
			}
		}
		
		StartCoroutine("Run");
	}
	
	private IEnumerator Run()
	{
		while (true) {
			yield return wait;
			timerRun++;
		}
	}
	
    public void StopWalk(tk2dSpriteAnimator anim, LevelData.EnemyMoveTrace[] traces, Transform troopTransform, string idle, string walk, bool isRespawn, LevelData.Enemy enemyDefine)
    {
		if (traces == null || traces.Length == 0 || IsAttack) {
			return;
		}
		
		if (index >= traces.Length) {
			return;
		}
		
		StartTimer(isRespawn, enemyDefine, null);
		LevelData.EnemyMoveTrace trace = traces[index];
        // A zero stop position means the current entry's column is not computed yet; advancing
        // sets it back to 0.
        if (posStop == vectorZero) {
			posStop.x = Utils.GetPositionSpawnEnemy(trace.col);
        }

		currentX = Mathf.RoundToInt(troopTransform.localPosition.x);
		stopX = Mathf.RoundToInt(posStop.x);

		// Enemies move toward -x, so they idle in the window from stopX to stopX + 6 and also when
		// already below stopX + 6. With stopX 10, x 13 and time not reached, the unit idles.
		if ((currentX >= stopX && currentX <= stopX + 6 && timerRun < trace.time) || stopForever || ((currentX < stopX + 6 && timerRun < trace.time) || (trace.time == -1 && currentX < stopX + 6))) {
			anim.Play(idle);
			troopTransform.rigidbody2D.velocity = Vector2.zero;
			if (trace.time == -1) {
				stopForever = true;
				return;
			}
		}
	
		// Frozen enemies don't advance to the next trace; they do once they thaw, even when the
		// time has passed meanwhile.
		if (timerRun >= trace.time && trace.time != -1 && !isIce) {
			anim.Play(walk);
			posStop.x = 0;
			index++;
		}
    }
	
	public void StopWalkTroop(tk2dSpriteAnimator anim, LevelData.TroopMoveTrace[] traces, Transform troopTransform, string idle, string walk, bool isRespawn, LevelData.Troop troopDefine)
	{
		if (traces == null || traces.Length == 0 || IsAttack) {
			return;
		}
		
		if (index >= traces.Length) {
			return;
		}
		
		LevelData.TroopMoveTrace trace = traces[index];
		StartTimer(isRespawn, null, troopDefine);
        if (posStop == vectorZero) {
			posStop.x = Utils.GetPositionSpawnTroop(trace.col);
        }

		currentX = Mathf.RoundToInt(troopTransform.localPosition.x);
		stopX = Mathf.RoundToInt(posStop.x);
		
		// Friendly units move toward +x, so the mirrored case idles them when beyond stopX + 6.
		if ((currentX >= stopX && currentX <= stopX + 6 && timerRun < trace.time) || stopForever || ((currentX > stopX + 6 && timerRun < trace.time) || (trace.time == -1 && currentX > stopX + 6))) {
			anim.Play(idle);
			troopTransform.rigidbody2D.velocity = Vector2.zero;
			if (trace.time == -1) {
				stopForever = true;
				return;
			}
		}
	
		// Unlike StopWalk, isIce is not checked before advancing here.
		if (timerRun >= trace.time && trace.time != -1) {
			anim.Play(walk);
			posStop.x = 0;
			index++;
		}
	}
	
    /// <summary>
    /// StopAllCoroutines ends Run, so the next StartTimer starts a fresh counter.
    /// </summary>
    public void Reset()
    {
        IsAttack = false;
        index = 0;
        stopForever = false;
        posStop = vectorZero;
        IsRunTimer = false;
		isIce = false;
		StopAllCoroutines();
    }
}
