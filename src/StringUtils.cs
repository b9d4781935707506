/*
 * Formats seconds as mm:ss. Whole hours are dropped, so 3725 seconds gives 02:05.
 */
using System;
using UnityEngine;

public class StringUtils
{
	public static string ConvertSecondToTimer(int second) {
		TimeSpan ts = TimeSpan.FromSeconds(second);
		return String.Format ("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
	}
}
