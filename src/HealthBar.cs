/*
 * Draws health as the width of an image, set to the health fraction times maxWidth while the
 * height stays as it is.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Width-based bar: full at maxWidth, empty at zero health.
/// </summary>
public class HealthBar : MonoBehaviour
{
    public Image bar;
    public float maxWidth = 300f;
    private float maxHealth = 1f;

    public void ResetBar()
    {
        bar.rectTransform.sizeDelta = new Vector2(maxWidth, bar.rectTransform.rect.height);
    }

    public void InitHealth(float cur, float max)
    {
        maxHealth = max;
        SetHealth(cur);
    }

    public void SetHealth(float cur)
    {
        // With max 100 and maxWidth 300, cur 25 gives a width of 75. A max of 0 gives 0 instead of
        // dividing by zero.
        float width = maxHealth == 0 ? 0 : cur / maxHealth * maxWidth;
        bar.rectTransform.sizeDelta = new Vector2(width, bar.rectTransform.rect.height);
    }
}
