/*
 * Binds a grid item's data object to its scene object and keeps the visuals in step with it. Awake
 * finds the collider, the movement arrows and the highlight and interaction meshes. Init then
 * names the object after the item, builds the model through the InitItemModel hook and scales the
 * arrows for the item's cell size. Each frame, Update runs the item's own step and shows only the
 * arrow for its current rotation while it is being relocated. PaintGridItem tints the placement
 * meshes, and the IInfoObject members pass straight through to the item.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class GridItemController : MonoBehaviour, IGridItemController, IInfoObject
{
    /// <summary>
    /// Maps an item's cell size to the scale of its movement-arrows object. Only sizes 1, 3, 5 and
    /// 7 appear here. For any other size, InitMovementArrowsSize leaves the arrows at their prefab
    /// scale. For example, a size of 3 gives a uniform scale of 0.6.
    /// </summary>
    public static readonly Dictionary<int, Vector3> GridItemSizeScales = new Dictionary<int, Vector3>()
    {
        { 1, new Vector3(0.25f, 0.25f, 0.25f) },
        { 3, new Vector3(0.6f, 0.6f, 0.6f) },
        { 5, new Vector3(1f, 1f, 1f) },
        { 7, new Vector3(1.3f, 1.3f, 1.3f) }
    };

    public GridItem GridItem;
    public BoxCollider boxCollider;

    public GameObject HighlightMesh;
    public GameObject InteractionMesh;

    private GameObject movementArrowsObject;
    /// <summary>
    /// Filled by LoadMovementArrows only when the child count matches the number of ItemRotation
    /// values. If the counts differ, it stays unassigned.
    /// </summary>
    public Dictionary<ItemRotation, GameObject> MovementArrows; //arrows representing possible movement for the grid item

    /// <summary>
    /// Lazily cached by ModelObject and cleared by DestroyModel, which forces the next access to
    /// search the hierarchy again.
    /// </summary>
    private GameObject model;

    /// <summary>
    /// A null item leaves the controller unnamed and without a model. Only the field is assigned in
    /// that case.
    /// </summary>
    public virtual void Init(GridItem item)
    {
        GridItem = item;

        if (GridItem != null)
        {
            name = GridItem.GetDebugDesc();

            InitItemModel();

            InitMovementArrowsSize();
        }
    }

    protected virtual void InitItemModel() { }

    /// <summary>
    /// Arrows and meshes are looked up here because Init, through InitMovementArrowsSize, needs
    /// movementArrowsObject already set. Painting Free hides both placement meshes from the start.
    /// </summary>
    public void Awake()
    {
        boxCollider = GetComponentInChildren<BoxCollider>();
        LoadMovementArrows();
        LoadMovementMeshes();
        PaintGridItem(ItemPlacementState.Free);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }

    public GameObject ModelObject
    {
        get
        {
            if (model == null)
            {
                // Searches the whole hierarchy by name, not just direct children. A miss is not
                // cached, so every later access repeats the search until a "Model" child exists.
                Transform objTransform = this.transform.FindDeepChild("Model");
                if (objTransform == null)
                    return null;

                model = objTransform.gameObject;
            }

            return model;
        }

    }

    /// <summary>
    /// The model goes back to its pool before the base object does, so it is released even if the
    /// base object is pooled and reused.
    /// </summary>
    public void Destroy()
    {
        DestroyModel();
        DestroyBaseObject();
    }

    protected void DestroyBaseObject()
    {
        MonoPoolObject po = gameObject.GetComponent<MonoPoolObject>();

        if (po != null)
            po.ReturnToPool();
    }

    protected virtual void DestroyModel()
    {
        if (ModelObject == null)
            return;

        // The pool component may sit on the model container or on any object under it. The first
        // one found is the one returned to its pool.
        MonoPoolObject po = ModelObject.GetComponentInChildren<MonoPoolObject>();

        if (po != null)
            po.ReturnToPool();

        model = null;
    }

    public void Update()
    {
        UpdateStep(Time.deltaTime);
    }

    public virtual void UpdateStep(float deltaTime)
    {
        // Frames when the game loop is paused skip both the item's step and the arrow refresh.
        if (!GameLoopController.ShouldRunUpdate())
            return;

        if (GridItem != null)
        {
            GridItem.UpdateStep(deltaTime);
            UpdateMovementArrows();
        }
    }

    private void LoadMovementMeshes()
    {
        Transform TargetChildObjTransform = transform.FindDeepChild("HighlightMesh");
        if (TargetChildObjTransform != null)
        {
            HighlightMesh = TargetChildObjTransform.gameObject;
        }
        else
        {
            Debug.LogError("Couldn't find child named 'HighlightMesh' in GridItemPrefab!!!");
        }

        TargetChildObjTransform = transform.FindDeepChild("InteractionMesh");
        if (TargetChildObjTransform != null)
        {
            InteractionMesh = TargetChildObjTransform.gameObject;
        }
        else
        {
            Debug.LogError("Couldn't find child named 'InteractionMesh' in GridItemPrefab!!!");
        }
    }

    /// <summary>
    /// Finds references to the four game objects representing movement arrows for this grid item
    /// </summary>
    private void LoadMovementArrows()
    {
        Transform movementArrows = transform.FindDeepChild("MovementArrows");
        if (movementArrows == null)
        {
            Debug.LogError("Couldn't find MovementArrows object!");
            return;
        }
        movementArrowsObject = movementArrows.gameObject;

        // Children are mapped to rotations by position: child i becomes (ItemRotation)i. The
        // prefab's arrow order must therefore match the enum order.
        int arrowsCount = movementArrows.childCount;
        int rotationsCount = EnumUtil.GetLength<ItemRotation>();
        if (arrowsCount != rotationsCount)
        {
            Debug.LogError("Unexpected amount of movement arrows for grid item! Expected 4, got " + arrowsCount);
            return;
        }

        MovementArrows = new Dictionary<ItemRotation, GameObject>(arrowsCount);
        for (int i = 0; i < arrowsCount; i++)
        {
            ItemRotation rotation = (ItemRotation) i;
            MovementArrows[rotation] = movementArrows.GetChild(i).gameObject;
        }
    }

    private void UpdateMovementArrows()
    {
        if (GridItem == null)
            return;

        // SetActive is only called when the visibility actually changes.
        bool shouldShow = ShouldShowMovementArrows();
        if (movementArrowsObject.activeSelf != shouldShow)
            movementArrowsObject.SetActive(shouldShow);

        if (shouldShow)
        {
            ItemRotation itemRotation = GridItem.CurrentItemRotation;

            // Exactly one arrow, the one keyed by the current rotation, is active. All the others
            // are switched off.
            foreach (ItemRotation rotation in MovementArrows.Keys)
            {
                if (rotation == itemRotation)
                {
                    MovementArrows[rotation].gameObject.SetActive(true);
                }
                else
                {
                    MovementArrows[rotation].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// The base rule shows arrows only while the item is being relocated. Subclasses can narrow it.
    /// </summary>
    protected virtual bool ShouldShowMovementArrows()
    {
        return GridItem.IsBeingRelocated;
    }

    #region Moving functionality

    private void InitMovementArrowsSize()
    {
        if (movementArrowsObject == null)
        {
            Debug.LogError("Cannot scale movement arrows: movement arrow object is null!");
            return;
        }

        // The base GetItemCellSize returns 1, so a plain controller gets the 0.25 arrow scale.
        int itemCellSize = GetItemCellSize();
        if (GridItemSizeScales.ContainsKey(itemCellSize))
            movementArrowsObject.transform.localScale = GridItemSizeScales[itemCellSize];
    }

    public void PaintGridItem(ItemPlacementState state)
    {
        if (HighlightMesh == null)
            return;

        // Free hides both meshes and skips repositioning. Every other state repositions and shows
        // the highlight.
        if (state == ItemPlacementState.Free)
        {
            HighlightMesh.SetActive(false);
            InteractionMesh.SetActive(false);
            return;
        }

        UpdateHiglightMeshPosition();
        PaintHighlightRenderer(HighlightMesh, state);

        UpdateInteractionMeshPosition();
        if (ShouldDisplayInteractionMesh())
        {
            // A valid placement shows the interaction tile in the Info material rather than the
            // Valid one. Invalid and Info states use their own material on both meshes.
            if (state == ItemPlacementState.ValidPlacement)
                PaintHighlightRenderer(InteractionMesh, ItemPlacementState.InfoPlacement);
            else
                PaintHighlightRenderer(InteractionMesh, state);
        }
        else
        {
            InteractionMesh.SetActive(false);
        }
    }

    private void UpdateHiglightMeshPosition()
    {
        int itemCellSize = GetItemCellSize();
        float scale_multiplier = 0.1f;
        // The y scale is 0, so the mesh is a flat tile. With a cell size of 3 the scale is (0.3,
        // 0, 0.3).
        HighlightMesh.transform.localScale = new Vector3(itemCellSize, 0f, itemCellSize) * scale_multiplier;
        // Snaps to the controller's own position first, then shifts by the shared mesh offset.
        HighlightMesh.transform.position = transform.position;
        HighlightMesh.transform.position += HossimSettings.GridItemMeshOffset;
    }

    protected virtual int GetItemCellSize()
    {
        return 1;
    }

    /// <summary>
    /// The base version only adds the offset to the mesh's current position. Subclasses set an
    /// absolute position first.
    /// </summary>
    protected virtual void UpdateInteractionMeshPosition()
    {
        if (InteractionMesh == null)
            return;

        InteractionMesh.transform.position += HossimSettings.GridItemMeshOffset;
    }

    protected virtual bool ShouldDisplayInteractionMesh()
    {
        return false;
    }

    private void PaintHighlightRenderer(GameObject rendObject, ItemPlacementState state)
    {
        if (rendObject == null)
            return;

        MeshRenderer rend = rendObject.GetComponent<MeshRenderer>();
        if (rend != null)
        {
            Material mat = null;
            // States without a case here, such as Free, keep the renderer's current material. The
            // object is still activated below.
            switch (state)
            {
                case ItemPlacementState.InfoPlacement:
                    mat = ResourcesManager.Instance.InfoPlacementMaterial;
                    break;
                case ItemPlacementState.ValidPlacement:
                    mat = ResourcesManager.Instance.ValidPlacementMaterial;
                    break;
                case ItemPlacementState.InvalidPlacement:
                    mat = ResourcesManager.Instance.InvalidPlacementMaterial;
                    break;
            }

            if (mat != null)
                rend.sharedMaterial = mat;
        }

        // The object is shown even if it has no MeshRenderer.
        rendObject.SetActive(true);
    }

    #endregion  // Moving functionality

    public virtual void UpdateModelPosition(Vector3 position)
    {
        transform.position = position;
    }

    public void SetColliderSize(Vector3 size)
    {
        if (boxCollider != null)
            boxCollider.size = size;
    }

    /// <summary>
    /// Rotates the collider with the given offset.
    /// </summary>
    /// <param name="rotation">Offset rotation as a vector of angles.</param>
    public void RotateCollider(Vector3 rotation)
    {
        if (boxCollider != null)
            boxCollider.transform.Rotate(rotation);
    }

    public void SetColliderLayer(int layer)
    {
        if (boxCollider != null)
            boxCollider.gameObject.layer = layer;
    }

    /// <summary>
    /// Used to trigger animations when this object is hovered over or selected.
    /// </summary>
    public void HighlightObjectSelection()
    {
        // Selection animations are suppressed while visiting a hospital.
        if (GameStateManager.IsVisitingHospital)
            return;

        if (ModelObject == null)
            return;

        DOTweenAnimation[] doTweenAnims = ModelObject.GetComponentsInChildren<DOTweenAnimation>();
        if (doTweenAnims == null || doTweenAnims.Length == 0)
            return;

        for (int i = 0; i < doTweenAnims.Length; i++)
        {
            // Every DOTweenAnimation anywhere under the model is started, not just the first.
            UIUtil.StartStopDoTweenAnim(doTweenAnims[i], true);
        }
    }

    #region IInfoObject

    public string GetName()
    {
        // The IInfoObject members cast the grid item and delegate to it. GetPerson is the only one
        // that answers on its own.
        return ((IInfoObject)GridItem).GetName();
    }

    public string GetShortName()
    {
        return ((IInfoObject)GridItem).GetShortName();
    }

    public string GetShortDescription()
    {
        return ((IInfoObject)GridItem).GetShortDescription();
    }

    public string GetLongDescription()
    {
        return ((IInfoObject)GridItem).GetLongDescription();
    }

    public string GetDebugDesc()
    {
        return ((IInfoObject)GridItem).GetDebugDesc();
    }

    public bool DetailsSelected()
    {
        return ((IInfoObject)GridItem).DetailsSelected();
    }

    public void DetailsDeselected()
    {
        ((IInfoObject)GridItem).DetailsDeselected();
    }

    public Vector3 GetPosition()
    {
        return ((IInfoObject)GridItem).GetPosition();
    }

    public GridItem GetGridItem()
    {
        return GridItem;
    }

    public Person GetPerson()
    {
        return null;
    }

    #endregion
}
