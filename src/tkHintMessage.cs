using UnityEngine;
using System.Collections;

/// <summary>
/// The 2D Toolkit hint that HintSystem loads (the tk2d twin of HintMesage): the text rises into
/// its place while fading in over half the duration, holds for one second, then rises on while
/// fading out over the other half, and is destroyed.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class tkHintMessage : MonoBehaviour {

    // Rise used when the caller gives none (the value HintSystem's callers pass).
    private const float DEFAULT_DISTANCE = 0.3f;
    private const float HOLD_TIME = 1f;

    private tk2dTextMesh textMesh;

    void Awake()
    {
        textMesh = GetComponent<tk2dTextMesh>();
    }

    public void Show(string message, float duration, float size, int maxChars)
    {
        Show(message, duration, size, maxChars, DEFAULT_DISTANCE);
    }

    /// <summary>
    /// Size scales the text (0.15 for 15); like a tk2d text mesh, at most maxChars characters are
    /// shown, and -1 shows them all.
    /// </summary>
    public void Show(string message, float duration, float size, int maxChars, float distance)
    {
        if (maxChars > 0 && message.Length > maxChars)
        {
            message = message.Substring(0, maxChars);
        }

        textMesh.text = message;
        transform.localScale = new Vector3(size, size, size);

        StartCoroutine(Play(duration / 2, distance));
    }

    IEnumerator Play(float half, float distance)
    {
        Vector3 pos = transform.position;

        float t = 0;
        while (t < half)
        {
            Place(pos, distance * (t / half - 1), t / half);
            yield return null;
            t += Time.deltaTime;
        }
        Place(pos, 0, 1);

        yield return new WaitForSeconds(HOLD_TIME);

        t = 0;
        while (t < half)
        {
            Place(pos, distance * t / half, 1 - t / half);
            yield return null;
            t += Time.deltaTime;
        }

        Destroy(gameObject);
    }

    void Place(Vector3 pos, float rise, float alpha)
    {
        transform.position = new Vector3(pos.x, pos.y + rise, pos.z);

        Color color = textMesh.color;
        color.a = alpha;
        textMesh.color = color;
    }
}
