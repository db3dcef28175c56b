using UnityEngine;

/// <summary>
/// A sprite laid over a battle element that scrolls its texture while an overlay action runs.
/// </summary>
public class OverlayScroll : MonoBehaviour
{
    public SpriteRenderer overlay;
    private Action action;
    private bool scrolling;

    /// <summary>
    /// Takes the action's sprite, starting transparent and unscrolled.
    /// </summary>
    public void Init(Action action)
    {
        this.action = action;
        overlay.sprite = action.overlaySprite;
        overlay.color = new Color(1, 1, 1, 0);
        overlay.material.mainTextureOffset = Vector2.zero;
    }

    public void StartScroll()
    {
        scrolling = true;
        overlay.enabled = true;
    }

    public void StopScroll()
    {
        scrolling = false;
        overlay.enabled = false;
    }

    public void UpdateColor(Color color)
    {
        overlay.color = color;
    }

    void Update()
    {
        if (scrolling)
        {
            float step = action.overlaySpeed * Time.deltaTime;
            if (action.overlayDirection == Action.OverlayDirection.horizontal)
                overlay.material.mainTextureOffset += new Vector2(step, 0);
            else
                overlay.material.mainTextureOffset += new Vector2(0, step);
        }
    }
}
