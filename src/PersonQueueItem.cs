/*
 * Drives one slot of a room's patient queue. It shows the attached patient's card, adds a VIP
 * background and banner for VIP patients, and shows a two-digit slot number when the slot is
 * empty. The player can drag a patient onto another slot: a floating copy of the card follows the
 * pointer, and the position goes to a shared DragDropGroup, which tracks the closest drop item. On
 * release the two slots' people are swapped in the current room's queue and the parent
 * RoomQueueController rebuilds the list. Without a group set through SetDragDropGroup, a drag
 * never swaps.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class PersonQueueItem : MonoBehaviour, IDragDropGroupItem, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private PatientDetailedListItem patientDisplay;
    [SerializeField] private GameObject regularPersonBg;
    [SerializeField] private GameObject vipPersonBg;
    [SerializeField] private GameObject regularPanel;

    [SerializeField] private GameObject dragIndicator;
    [SerializeField] private PatientDetailedListItem draggedPatientDisplay;
    [SerializeField] private GameObject closestDragTargetIndicator;

    [SerializeField] private GameObject vipBannerImage;

    [SerializeField] private TextMeshProUGUI itemQueueIndex;

    private Person attachedPerson;
    private RoomQueueController parentPanel;
    private DragDropGroup dragDropGroup;

    void Awake()
    {
        parentPanel = GetComponentInParent<RoomQueueController>();

        if (itemQueueIndex != null) {
            // The number is the item's position among its siblings, one-based and zero-padded:
            // sibling index 0 shows "01", index 11 shows "12".
            var siblingIndex = transform.GetSiblingIndex() + 1;
            itemQueueIndex.text = siblingIndex.ToString("D2");
        }

        // The floating drag copy and the closest-target outline start hidden; only the drag
        // handlers and RefreshAsClosestTarget turn them on.
        draggedPatientDisplay.gameObject.SetActive(false);
        closestDragTargetIndicator.gameObject.SetActive(false);
    }

    public void Init(Person person) {
        attachedPerson = person;

        RefreshBgDisplay(person);
        RefreshQueueIndex(person);
        RefreshPatientDisplay(attachedPerson);
    }

    /// <summary>
    /// Re-initialises the patient card every physics step, so changes to the attached patient show
    /// without another Init call; an empty slot hides the card.
    /// </summary>
    void FixedUpdate() {
        if (attachedPerson == null) {
            patientDisplay.gameObject.SetActive(false);
        }
        else {
            patientDisplay.gameObject.SetActive(true);
            RefreshPatientDisplay(attachedPerson);
        }
    }

    void RefreshBgDisplay(Person person) {
        var patient = person as Patient;
        var vipPatient = patient != null && patient.PatientClass == PatientClass.Vip;

        if (vipPersonBg != null) {
            vipPersonBg.SetActive(vipPatient);
        }

        if (vipBannerImage != null) {
            vipBannerImage.SetActive(vipPatient);
        }
    }

    void RefreshQueueIndex(Person person) {
        if (itemQueueIndex != null) {
            // The slot number shows only while the slot is empty.
            itemQueueIndex.gameObject.SetActive(person == null);
        }
    }

    void RefreshPatientDisplay(Person person) {
        var patient = person as Patient;

        // A person who is not a Patient leaves both cards as they were.
        if (patient == null) {
            return;
        }

        if (patientDisplay != null) {
            patientDisplay.Init(patient);
        }

        if (draggedPatientDisplay != null) {
            draggedPatientDisplay.Init(patient);
        }
    }

    void MovePersonInQueue(Person swap) {
        var room = GameController.Instance.CurrentRoom;
        if (room == null || attachedPerson == null) {
            return;
        }

        // Swaps this slot's person with the drop target's person, then the queue panel is rebuilt
        // from the room's new order.
        room.SwapPeopleInQueue(attachedPerson, swap);

        if (parentPanel != null) {
            parentPanel.RefreshRoomQueue();
        }
    }

    public bool IsDisplayingPerson(Person person) {
        return attachedPerson == person;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        // Empty slots cannot start a drag.
        if (!IsValidDragDropTarget())
            return;

        ToggleDragIndicators(true);

        if (dragDropGroup != null)
        {
            dragDropGroup.CurrentDragItem = this;
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (!IsValidDragDropTarget())
            return;

        //drag the dragged image
        Vector2 position = (Vector2)CameraManager.Instance.UICamera.ScreenToWorldPoint(Input.mousePosition);
        draggedPatientDisplay.transform.position = position;

        //calc distances to items and refresh outlines
        if (dragDropGroup != null)
        {
            dragDropGroup.UpdateClosestDropItem(position);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The swap happens only if this slot holds a person and the group found a closest item
        // that is another queue slot; the group is reset and the indicators are hidden in every
        // case.
        if (IsValidDragDropTarget() && dragDropGroup != null && dragDropGroup.ClosestDropItem != null)
        {
            PersonQueueItem item = dragDropGroup.ClosestDropItem as PersonQueueItem;

            if (item != null)
            {
                MovePersonInQueue(item.attachedPerson);
            }
        }

        if (dragDropGroup != null)
        {
            dragDropGroup.EndDrag();
        }

        ToggleDragIndicators(false);
    }

    void ToggleDragIndicators(bool show)
    {
        if (dragIndicator != null)
        {
            dragIndicator.gameObject.SetActive(show);
        }

        if (draggedPatientDisplay != null)
        {
            draggedPatientDisplay.gameObject.SetActive(show);

            if (show)
            {
                // Moving the copy under the list container as its last child makes it draw above
                // every slot while it follows the pointer; on release it goes back under this
                // item.
                draggedPatientDisplay.transform.SetParent(transform.parent);
                draggedPatientDisplay.transform.SetAsLastSibling();
            }
            else
            {
                draggedPatientDisplay.transform.SetParent(transform);
            }
        }
    }

    public void SetDragDropGroup(DragDropGroup group)
    {
        dragDropGroup = group;
    }

    public Vector2 GetPosition()
    {
        return (Vector2)transform.position;
    }

    /// <summary>
    /// True only while a person is attached; the drag handlers here check it before acting.
    /// </summary>
    public bool IsValidDragDropTarget()
    {
        return attachedPerson != null;
    }

    public void RefreshAsClosestTarget(bool isClosest)
    {
        if (closestDragTargetIndicator != null)
        {
            closestDragTargetIndicator.SetActive(isClosest);
        }
    }
}
