/*
 * Handles a drop onto one team slot. An empty slot just takes the dragged item. An occupied slot
 * swaps: the dragged item moves in, and the current occupant goes back to the dragged item's
 * starting parent and position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TeamSlot : MonoBehaviour, IDropHandler
{
    public Image image;
    public int slotPos;
    public int umid;

    TeamManager teamManager;
    // Start is called before the first frame update
    void Start()
    {
        // Found at runtime but not used in this class.
        teamManager = FindObjectOfType<TeamManager>();
    }

    /// <summary>
    /// The slot's occupant is its first child, or null when it has none.
    /// </summary>
    public GameObject item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            return null;
        }
    }

    /// <summary>
    /// Exceptions are caught and logged, for example when there is no TeamDragHandler.draggedItem,
    /// and the drop is then ignored. The logs print this slot's own umid field.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        if (!item)
        { 
        try
        {
                TeamDragHandler.draggedItem.transform.SetParent(transform);
                Debug.Log("dragged: " + umid + " into slot: " + slotPos);
            }
            catch (System.Exception)
            {

                Debug.Log("potential issue in empty drag handler...");
            }
        }
        else
        {
            try
            {
                TeamDragHandler.draggedItem.transform.SetParent(transform);
                Debug.Log("dragged: " + umid + " into slot: " + slotPos);

                // SetParent adds the dragged item as the last child, so item still returns the
                // previous occupant here and can be sent back.
                item.transform.position = TeamDragHandler.draggedItem.GetComponent<TeamDragHandler>().startPosition;
                item.transform.SetParent(TeamDragHandler.draggedItem.GetComponent<TeamDragHandler>().startParentPosition);

            }
            catch (System.Exception)
            {

                Debug.Log("potential issue in empty drag handler...");
            }
        }
    }
}
