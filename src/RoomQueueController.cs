using DoozyUI;
using UnityEngine;

/// <summary>
/// The queue panel of the selected room: one PersonQueueItem per queue place, showing the person
/// waiting there; people can be dragged to another place in the queue.
/// </summary>
public class RoomQueueController : MonoBehaviour
{
    private PersonQueueItem[] queueItems;

    void Awake()
    {
        queueItems = GetComponentsInChildren<PersonQueueItem>(true);
    }

    void FixedUpdate()
    {
        RefreshRoomQueue();
    }

    public void RefreshRoomQueue()
    {
        Room room = GameController.Instance.CurrentRoom;
        for (int i = 0; i < queueItems.Length; i++)
        {
            Person person = room != null && i < room.PersonQueue.Count ? room.PersonQueue[i] : null;
            if (!queueItems[i].IsDisplayingPerson(person))
            {
                queueItems[i].Init(person);
            }
        }
    }

    public void ToggleVisibility(bool show)
    {
        if (show)
        {
            RefreshRoomQueue();
        }
        UIUtil.ShowHideUiElement(GetComponent<UIElement>(), show, false);
    }
}
