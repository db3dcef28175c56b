using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A monster card that can be dragged between slots. It remembers where the drag started, goes back
/// there when dropped outside a slot, and tells the IHasChanged above it once the drag ends.
/// </summary>
public class TeamDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public static GameObject draggedItem;

    public int umid;
    public int curHP;
    public int level;
    public int maxHP;
    public Text lvlText;
    public HealthBar healthBar;
    public HealthBar xpBar;

    public Vector3 startPosition;
    public Transform startParentPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        draggedItem = gameObject;
        startPosition = transform.position;
        startParentPosition = transform.parent;
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        draggedItem = null;
        if (transform.parent == startParentPosition)
        {
            transform.position = startPosition;
        }
        IHasChanged changed = GetComponentInParent<IHasChanged>();
        if (changed != null)
        {
            changed.HasChanged();
        }
    }
}
