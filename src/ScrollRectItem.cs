/*
 * Stops the city UI's automatic map scrolling as soon as the player begins dragging this item.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollRectItem : MonoBehaviour, IBeginDragHandler
{
    public CityUIController CityUI;
    
    public void OnBeginDrag(PointerEventData data)
    {
        if (CityUI != null)
        {
            CityUI.StopAutoscrolling();
        }
    }
}
