/*
 * Tracks which group item is being dragged and which valid item lies nearest the pointer within
 * maxDropDistance, and flags at most one item as the closest target. Awake registers every
 * IDragDropGroupItem found on this object or its children with this group. UpdateClosestDropItem
 * is called as the pointer moves, and EndDrag clears every highlight and both references.
 */
using System.Collections.Generic;
using UnityEngine;

/**
   This component coordinates item drags and drops
   among items in its group. It finds the group items among its children.
   
*/

public class DragDropGroup : MonoBehaviour {

    //set in UI
    [SerializeField]
    private float maxDropDistance;

    private List<IDragDropGroupItem> groupItems;

    private IDragDropGroupItem closestDropItem;

    private IDragDropGroupItem currentDragItem;

    public IDragDropGroupItem ClosestDropItem {
        get { return closestDropItem; }
        set { closestDropItem = value; }
    }
    
    public IDragDropGroupItem CurrentDragItem {
        get { return currentDragItem; }
        set { currentDragItem = value; }
    }
    

    public void Awake()
    {
        // GetComponentsInChildren also returns components on this GameObject itself, and only
        // items present at Awake join the group.
        IDragDropGroupItem[] childStuff = GetComponentsInChildren<IDragDropGroupItem>();
        groupItems = new List<IDragDropGroupItem>(childStuff);
        
        for (int i = 0; i < groupItems.Count; i++) {
            IDragDropGroupItem item = groupItems[i];
            if (item == null) {
                continue;
            }

            item.SetDragDropGroup(this);
        }
        

    }

    public void EndDrag()
    {
        for (int i = 0; i < groupItems.Count; i++) {
            IDragDropGroupItem item = groupItems[i];
            if (item == null) {
                continue;
            }

            item.RefreshAsClosestTarget(false);
        }

        closestDropItem = null;
        currentDragItem = null;
    }

    public void UpdateClosestDropItem(Vector2 mousePos) {

        IDragDropGroupItem closestItem = null;
        float minDistance = float.MaxValue;
        
        for (int i = 0; i < groupItems.Count; i++) {
            IDragDropGroupItem item = groupItems[i];
            if (item == null || item == CurrentDragItem || !item.IsValidDragDropTarget()) {
                continue;
            }

            // Squared distances avoid a square root, so the limit below is squared to match.
            float distance = (item.GetPosition() - mousePos).sqrMagnitude;
            if (distance < minDistance) {
                closestItem = groupItems[i];
                minDistance = distance;
            }
        }

        // With maxDropDistance 50 the limit is 2500, so an item offset by (30, 40) sits exactly at
        // 2500 and still counts. When no item qualified, minDistance stays at float.MaxValue and
        // the result is null.
        if (minDistance > maxDropDistance * maxDropDistance)
        {
            closestItem = null;
        }

        // The old target is cleared only when the winner changes, while the current target is
        // flagged again on every call.
        if (closestItem != ClosestDropItem) {

            if (ClosestDropItem != null) {
                ClosestDropItem.RefreshAsClosestTarget(false);
            }

            ClosestDropItem = closestItem;

        }

        if (ClosestDropItem != null) {
            ClosestDropItem.RefreshAsClosestTarget(true);
        }

    }
   
}
