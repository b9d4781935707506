/*
 * Base class for scene objects, adding a parent name, a color slot and helpers for visibility,
 * horizontal mirroring and tag or layer changes.
 */
using UnityEngine;

public class BaseGameObject : MonoBehaviour
{
    public const float BASE_SCALE = 80f;

    [HideInInspector]
    public Color currentColor;

    public string parentName
    {
        get;
        set;
    }

    public void SetVisible(bool pVisible)
    {
        // An object without a renderer is left untouched.
        if (!renderer)
            return;

        renderer.enabled = pVisible;
    }

    public void FlipFace()
    {
        Vector3 scale = transform.localScale;
        // Negating x mirrors the object, and a second call restores it.
        scale.x *= -1f;
        transform.localScale = scale;
    }

    public void SetTagAndLayer(string tagChange, int layerChange)
    {
        if (!string.IsNullOrEmpty(tagChange))
        {
            tag = tagChange;
        }
        gameObject.layer = layerChange;
    }
}
