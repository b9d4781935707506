/*
 * A component that only carries the BattlePos of the place it marks.
 */
using UnityEngine;

public class ElementCheck : MonoBehaviour
{
	public BattlePos battlePos;
}
