/*
 * Scene singleton that takes the player's taps and drags on the hospital itself, from the engine's
 * pointer. A tap selects the room, prop or person under the pointer (or deselects on nothing); a
 * drag of the item being placed or moved puts it on the cell under the pointer, a drag that
 * starts on the selected room or on a prop begins moving it, and any other drag pans the camera
 * with the pointer. A visited neighbour's hospital can be looked around but not changed (no
 * selecting, building or moving); UpdateAllowedInput sets this from the game state when a visit
 * starts or ends. During a guided tutorial frame only its target can be selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class InputManager : MonoBehaviour
{
    // How far (in pixels) the pointer moves from where it was pressed before the press is a drag.
    private const float DragThreshold = 20f;

    private static InputManager instance;

    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<InputManager>();
            }
            return instance;
        }
    }

    /// <summary>Selecting, building and moving things in the hospital.</summary>
    public bool HospitalInputAllowed { get; private set; }

    private bool pressed;
    private bool moved;
    private bool dragging;
    private Vector3 pressPosition;
    private Vector3 lastPosition;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        UpdateAllowedInput();
    }

    public void UpdateAllowedInput()
    {
        HospitalInputAllowed = !GameStateManager.IsVisitingHospital;
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // a press that a UI panel takes is not the hospital's
            pressed = !IsPointerOverUI();
            moved = false;
            dragging = false;
            pressPosition = Input.mousePosition;
            lastPosition = pressPosition;
        }
        if (!pressed)
        {
            return;
        }
        if (!HospitalInputAllowed)
        {
            // a visited hospital is only looked around: the press pans it, it selects or moves nothing
            moved = true;
            dragging = false;
        }

        if (!moved && (Input.mousePosition - pressPosition).magnitude > DragThreshold)
        {
            moved = true;
            dragging = BeginDrag(pressPosition);
        }
        if (dragging)
        {
            GameController.Instance.MoveCurrentItemToCell(CellAt(Input.mousePosition));
        }
        else if (moved)
        {
            Camera camera = Camera.main;
            CameraManager.Instance.PanCamera(camera.ScreenToWorldPoint(lastPosition) - camera.ScreenToWorldPoint(Input.mousePosition));
            lastPosition = Input.mousePosition;
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (!moved)
            {
                Tap(pressPosition);
            }
            pressed = false;
            dragging = false;
        }
    }

    private static bool IsPointerOverUI()
    {
        EventSystem eventSystem = EventSystem.current;
        return eventSystem != null && eventSystem.IsPointerOverGameObject();
    }

    /// <summary>Selects what is under the pointer and shows its details; a tap on nothing deselects.</summary>
    private static void Tap(Vector3 screenPoint)
    {
        Component tapped = InfoObjectAt(screenPoint);
        if (tapped == null)
        {
            GameState state = GameStateManager.Instance.CurrentGameState;
            if (state == GameState.Idle || GameStateManager.Instance.IsMovingGridItem() || TutorialManager.Instance.IsGuidedTutorialActive)
            {
                return;
            }
            GameController.Instance.RevertToIdle();
            UIController.Instance.UpdateUIState();
            return;
        }

        if (!CanSelect(tapped))
        {
            return;
        }
        GameController.Instance.DetailsTapped((IInfoObject)tapped);
        UIController.Instance.UpdateUIState();
    }

    /// <summary>
    /// Whether a drag from the screen point moves an item: the item being placed or moved, or the
    /// selected room or a prop (a prop is never kept selected: its DetailsSelected leaves a movable
    /// one draggable), whose move it begins. The item being placed or moved is found even under a
    /// person or a room.
    /// </summary>
    private static bool BeginDrag(Vector3 screenPoint)
    {
        bool movingItem = GameStateManager.Instance.IsMovingGridItem();
        Component pressedObject = InfoObjectAt(screenPoint, movingItem);
        GridItem item = pressedObject != null ? ((IInfoObject)pressedObject).GetGridItem() : null;
        if (item == null)
        {
            return false;
        }

        GameController game = GameController.Instance;
        if (movingItem)
        {
            return item == game.CurrentRoom || item == game.CurrentProp;
        }
        if ((item != game.CurrentRoom && !(item is Prop)) || !CanSelect(pressedObject) || !game.BeginItemMovement(item))
        {
            return false;
        }
        UIController.Instance.UpdateUIState();
        return true;
    }

    private static bool CanSelect(Component worldObject)
    {
        TutorialUIController tutorial = UIController.Instance.TutorialUIController;
        return tutorial.ShouldProcessClick(worldObject.gameObject) && tutorial.CanSelectItem((IInfoObject)worldObject);
    }

    /// <summary>The room, prop or person (its controller) under the screen point on the draggable layer or, unless draggableOnly, the clickable one.</summary>
    private static Component InfoObjectAt(Vector3 screenPoint, bool draggableOnly = false)
    {
        int layers = (draggableOnly ? 0 : 1 << LayerManager.GetClickableObjectsLayer()) | (1 << LayerManager.GetDraggableObjectsLayer());
        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint), out hit, Mathf.Infinity, layers))
        {
            return null;
        }
        return hit.collider.GetComponentInParent<IInfoObject>() as Component;
    }

    /// <summary>The grid cell under the screen point (where its ray meets the floor).</summary>
    private static GridCell CellAt(Vector3 screenPoint)
    {
        Ray ray = Camera.main.ScreenPointToRay(screenPoint);
        if (ray.direction.y >= 0f)
        {
            return null;
        }
        return GridManager.Instance.SnapToGrid(ray.origin - ray.direction * (ray.origin.y / ray.direction.y));
    }
}
