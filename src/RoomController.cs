/*
 * Drives the scene side of a Room grid item. Init stores the room and parents the object under the
 * game's room parent. Building the model sizes the collider to the room's cells. Each update
 * toggles a door wall panel according to the room's rotation. After an upgrade, prop models are
 * rotated and a flipped text object is switched, both after a short delay. The door's glass slides
 * open and closed on request. The interaction mesh is placed at the room's desired exit. Child
 * objects are found lazily by name and cached; DestroyModel clears that cache so the next model is
 * searched again.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handles the display of Room-specific game content.
/// </summary>
public class RoomController : GridItemController, IRoomController
{
    #region Declarations
    private Room room;
    private GameObject doorObject;
    /// <summary>
    /// Holds the running slide so a new door animation can stop it first.
    /// </summary>
    private System.Collections.IEnumerator doorSlideCoroutine;
    private GameObject doorWallPanel;
    public const string FlippedTextObjectName = "flipped_text";
    private GameObject flippedText;
    #endregion

    /// <summary>
    /// Found lazily by a name built from the room size; for example, a 2 by 3 room looks for
    /// "door_2x3". The result is cached until DestroyModel clears it. It stays null while there is
    /// no room, no model or no such child, and in that case the search repeats on the next access.
    /// </summary>
    public GameObject DoorWallPanel
    {
        get
        {
            if (doorWallPanel == null && room != null)
            {
                string panelName = $"door_{room.CellWidth}x{room.CellHeight}";
                if (ModelObject != null)
                {
                    var panel = ModelObject.transform.FindDeepChild(panelName);
                    if (panel != null)
                    {
                        doorWallPanel = panel.gameObject;
                    }
                }
            }
            return doorWallPanel;
        }
    }

    /// <summary>
    /// Uses the same lazy, cached lookup as DoorWallPanel, with the fixed child name
    /// FlippedTextObjectName.
    /// </summary>
    private GameObject FlippedText
    {
        get
        {
            if (flippedText == null && ModelObject != null)
            {
                var textObject = ModelObject.transform.FindDeepChild(FlippedTextObjectName);
                if (textObject != null)
                {
                    flippedText = textObject.gameObject;
                }
            }
            return flippedText;
        }
    }

    #region Init
    /// <summary>
    /// The room is stored before base.Init, so any of this class's overrides reached from it
    /// already see the room. Items that are not a Room leave room null and skip the reparenting.
    /// </summary>
    public override void Init(GridItem gridItem)
    {
        room = gridItem as Room;
        if (room != null && GameController.Instance.RoomParent != null)
        {
            transform.parent = GameController.Instance.RoomParent.transform;
        }
        base.Init(gridItem);
    }

    protected override void InitItemModel()
    {
        // Adjust the collider for room boundaries
        if (room != null)
        {
            // The collider spans the room's cells in X and Z, with a height of 1.
            SetColliderSize(new Vector3(room.CellWidth, 1, room.CellHeight));
        }

        base.InitItemModel();
    }

    /// <summary>
    /// The cached children belong to the old model, so they are cleared and looked up again on the
    /// next access.
    /// </summary>
    protected override void DestroyModel()
    {
        base.DestroyModel();
        doorWallPanel = null;
        flippedText = null;
    }
    #endregion

    #region Update
    public override void UpdateStep(float deltaTime)
    {
        base.UpdateStep(deltaTime);

        // The base update always runs; the wall panel work stops here when the game loop says
        // updates should not run.
        if (!GameLoopController.ShouldRunUpdate())
        {
            return;
        }

        if (ShouldHideWallPanel())
        {
            ToggleRoomWallPanel();
        }
    }
    #endregion

    /// <summary>
    /// A room reports its cell width; without a room the size falls back to 1.
    /// </summary>
    protected override int GetItemCellSize()
    {
        if (room != null)
        {
            return room.CellWidth;
        }
        return 1;
    }

    #region Room Props

    /// <summary>
    /// DelayedPropHandling is called by name through Invoke, so renaming it silently stops this
    /// call. The 0.01 s delay pushes prop handling to a later frame.
    /// </summary>
    public void RoomUpgraded()
    {
        Invoke("DelayedPropHandling", 0.01f);
    }

    /// <summary>
    /// Have to do this because the props aren't properly handling their rotations properly when the room is first made rails right
    /// </summary>
    public void DelayedPropHandling()
    {
        if (room == null)
        {
            return;
        }

        RotatePropModels();
    }

    public void RotatePropModels()
    {
        if (room == null)
        {
            return;
        }

        // A missing entrance is logged as an error, and no props are rotated.
        if (room.RoomEntrance == null)
        {
            Debug.LogError("Cannot rotate props in this.room " + GetDebugDesc() + " because the this.room entrance is null!");
            return;
        }

        // Every non-null prop is turned to the room's current rotation.
        for (int i = 0; i < room.RoomProps.Count; i++)
        {
            if (room.RoomProps[i] != null)
            {
                room.RoomProps[i].PropController.RotateRoomPropModel(room.CurrentItemRotation);
            }
        }

        bool active;
        // The flipped text is hidden when the room faces DOWN and shown for every other rotation,
        // applied after the same 0.01 s delay.
        if (room.CurrentItemRotation == ItemRotation.DOWN)
        {
            active = false;
        }
        else
        {
            active = true;
        }

        StartCoroutine(DelayedTextFlip(active, 0.01f));
    }

    private void ToggleFlippedText(bool active)
    {
        if (FlippedText != null)
        {
            FlippedText.gameObject.SetActive(active);
        }
    }

    System.Collections.IEnumerator DelayedTextFlip(bool active, float delay)
    {
        yield return new WaitForSeconds(delay);
        ToggleFlippedText(active);
    }

    #endregion

    #region Room Wall Panel

    /// <summary>
    ///     The wall panel should remain visible if this room entrance rail is LEFT or DOWN
    /// </summary>
    private bool GetDoorWallPanelVisibility()
    {
        bool active = room.CurrentItemRotation == ItemRotation.LEFT || room.CurrentItemRotation == ItemRotation.DOWN;
        return active;
    }

    /// <summary>
    ///     The wall panel hides portions of the neighboring room when the player is operating on this room.
    /// </summary>
    public void ToggleRoomWallPanel()
    {
        if (room == null)
        {
            return;
        }

        // Visibility depends only on rotation, and SetActive is skipped when the panel already
        // matches.
        bool active = GetDoorWallPanelVisibility();
        if (DoorWallPanel != null && DoorWallPanel.activeSelf != active)
        {
            DoorWallPanel.gameObject.SetActive(active);
        }
    }

    /// <summary>
    ///     Should the wall panel hide portions of the overlapping room
    /// </summary>
    private bool ShouldHideWallPanel()
    {
        // Rooms being relocated, rooms under construction and reception rooms are left alone, so
        // their panel keeps whatever state it last had.
        if (room == null || room.IsBeingRelocated) 
        {
            return false;
        }

        if (room.IsUnderConstruction)
        {
            return false;
        }

        if (room.RoomType == RoomType.Reception)
        {
            return false;
        }

        return true;
    }

    #endregion Room Wall Panel

    #region Door
    public void SetRoomDoor(GameObject door)
    {
        if (door == null)
        {
            return;
        }

        // Only the child named "door_glass" is animated. If it is missing, any door stored earlier
        // is kept.
        var doorGlass = door.transform.FindDeepChild("door_glass");
        if(doorGlass == null)
        {
            return;
        }

        doorObject = doorGlass.gameObject;
    }

    public void AnimateRoomDoors()
    {
        if (doorObject != null)
        {
            AnimateSlidingDoor();
            // The slide sound plays at the door's world position.
            AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.DoorSlide, -1, doorObject.transform.position);
        }
    }

    public void AnimateSlidingDoor()
    {
        if (doorSlideCoroutine != null)
        {
            StopCoroutine(doorSlideCoroutine);
        }
        // Starting from the current local position lets an interrupted slide go on from where it
        // stopped instead of jumping.
        Vector3 startPosition = doorObject.transform.localPosition;
        // Timeline: the door slides to local (1, 0, 0) in 0.25 s, holds for 0.5 s, then slides
        // back to the local origin in 0.5 s. Closing targets the origin, not the start position.
        Vector3 targetPosition = new Vector3(1, 0, 0);
        float openDuration = 0.25f;
        float stayOpenDuration = 0.5f;
        float closeDuration = 0.5f;
        doorSlideCoroutine = DoorAnimationCoroutine(startPosition, targetPosition, openDuration, stayOpenDuration, closeDuration);
        StartCoroutine(doorSlideCoroutine);
    }

    System.Collections.IEnumerator DoorAnimationCoroutine(Vector3 start, Vector3 target, float openDuration, 
        float stayOpenDuration, float closeDuration)
    {
        // Move the door to the target position
        float elapsedTime = 0f;
        while (elapsedTime <= openDuration)
        {
            float lerpFactor = elapsedTime / openDuration;
            var newPos = Vector3.Lerp(start, target, lerpFactor);
            // The door can be destroyed during the animation, so it is checked each frame before
            // it is moved.
            if (doorObject == null)
            {
                yield break;
            }
            doorObject.transform.localPosition = newPos;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        if (doorObject == null)
        {
            yield break;
        }
        // Snaps to the target, because the loop's last step may stop short of a factor of 1.
        doorObject.transform.localPosition = target;

        // Wait for the specified stay open duration
        yield return new WaitForSeconds(stayOpenDuration);

        // Move the door back to the closed position
        elapsedTime = 0f;
        while (elapsedTime <= closeDuration)
        {
            float lerpFactor = elapsedTime / closeDuration;
            var newPos = Vector3.Lerp(target, Vector3.zero, lerpFactor);
            if (doorObject == null)
            {
                yield break;
            }
            doorObject.transform.localPosition = newPos;
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
    #endregion

    #region Interaction

    protected override void UpdateInteractionMeshPosition()
    {
        if (room != null && room.DesiredExit != null)
        {
            InteractionMesh.transform.position = room.DesiredExit.Position;
            // The thin marker is turned to match the exit: it is wider along X for DOWN rooms (0.3
            // by 0.1) and along Z for every other rotation.
            if (room.CurrentItemRotation == ItemRotation.DOWN)
            {
                InteractionMesh.transform.localScale = new Vector3(0.3f, 0, 0.1f);
            }
            else
            {
                InteractionMesh.transform.localScale = new Vector3(0.1f, 0, 0.3f);
            }
        }

        base.UpdateInteractionMeshPosition();
    }

    /// <summary>
    /// The mesh is shown only while the room has a desired exit to place it on.
    /// </summary>
    protected override bool ShouldDisplayInteractionMesh()
    {
        if (room != null && room.DesiredExit != null)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Position
    public override void UpdateModelPosition(Vector3 position)
    {
        // The base move runs first; props then refresh their renderers, skipping null props and
        // props without a controller.
        base.UpdateModelPosition(position);
        if (room == null)
        {
            return;
        }
        // Update model renderer for props
        for (int i = 0; i < room.RoomProps.Count; i++)
        {
            var prop = room.RoomProps[i];
            if (prop != null && prop.PropController != null)
            {
                prop.PropController.UpdateModelRenderer();
            }
        }
    }
    #endregion
}
