/*
 * Acts as a drop slot for dragged UI items, whose first child counts as the held item. A dropped
 * item is moved in only when the slot is empty.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;

public class PlaceholderScript : MonoBehaviour, IDropHandler
{
    public Vector2 BattlePositionInd;


    public GameObject Item
    {
        get
        {
            if (transform.childCount > 0)
            {
                return transform.GetChild(0).gameObject;
            }
            else
            {
                return null;
            }
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        if(!DragableItemScript.ItemBeingDragged)
            return;

        if (!Item)
        {
            // Passing false keeps the item's local layout values instead of its world position, so
            // it fits into the slot.
            DragableItemScript.ItemBeingDragged.transform.SetParent(transform, false);
        }
    }
}
