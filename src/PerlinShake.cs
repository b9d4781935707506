using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes this object's local position with Perlin noise: PlayShake for the camera on heavy hits,
/// PlayShakeSprite for a longer, lighter shake of a sprite such as the falling castle.
/// </summary>
public class PerlinShake : MonoBehaviour {
	public float duration = 0.5f;
	public float magnitude = 0.1f;
	public float spriteDuration = 3f;
	public float spriteMagnitude = 0.05f;
	public float speed = 20f;

	private bool isShaking;
	private Vector3 originalPosition;

	public void PlayShake()
	{
		StartShake(duration, magnitude);
	}

	public void PlayShakeSprite()
	{
		StartShake(spriteDuration, spriteMagnitude);
	}

	void StartShake(float time, float size)
	{
		// A new shake restarts from the rest position instead of from a shaken one.
		if (isShaking) {
			StopAllCoroutines();
			transform.localPosition = originalPosition;
		}
		StartCoroutine(Shake(time, size));
	}

	IEnumerator Shake(float time, float size)
	{
		isShaking = true;
		originalPosition = transform.localPosition;
		float seed = Random.Range(0f, 100f);
		float elapsed = 0;
		while (elapsed < time) {
			// The shake dies down over the last quarter.
			float damper = 1f - Mathf.Clamp01(4f * elapsed / time - 3f);
			float x = (Mathf.PerlinNoise(seed + elapsed * speed, 0f) * 2f - 1f) * size * damper;
			float y = (Mathf.PerlinNoise(0f, seed + elapsed * speed) * 2f - 1f) * size * damper;
			transform.localPosition = originalPosition + new Vector3(x, y, 0);
			yield return null;
			elapsed += Time.deltaTime;
		}
		transform.localPosition = originalPosition;
		isShaking = false;
	}
}
