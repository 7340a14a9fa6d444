/*
 * Controller for a prop. It builds the prop's model from its definition and orients it per
 * rotation. Init stores the Prop, then the base Init calls InitItemModel, which sizes the collider
 * and runs InitPropModel. That method creates the mesh, collects the per-rotation displays,
 * helpers, bin models and particles, and then shows the right rotation. When a prop joins a room,
 * the controller is reparented under the room after a frame. Render order is recomputed from the
 * grid cell on every move, so props further down the grid draw in front.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class PropController : GridItemController, IPropController
{
    private Prop prop;
    private Room owningRoom;

    /// <summary>
    /// One display per rotation, indexed by the ItemRotation value cast to int.
    /// </summary>
    public List<GameObject> ModelDisplay;  // Display for diff rotations
    public List<GameObject> PatientHelpers; // Assistant helpers for diff rotations
    public List<GameObject> StaffHelpers;

    /// <summary>
    /// Holds the empty, mid and full models in that order. Any that are missing are skipped, so the
    /// indices count only the models that were found.
    /// </summary>
    private List<GameObject> binStateModels;

    private const string emptyBinModelName = "empty";
    private const string mediumBinModelName = "mid";
    private const string fullBinModelName = "full";

    private const string patientHelpersObjName = "PatientHelpers";
    private const string staffHelpersObjName = "StaffHelpers";

    private Renderer particleRenderer;
    private const string particleSystemName = "particles";

    public override void Init(GridItem gridItem)
    {
        // Prop is set before base.Init because base.Init calls InitItemModel, which reads it. A
        // non-Prop item becomes null, so the base sees no item and builds nothing.
        prop = gridItem as Prop;
        if (prop != null && GameController.Instance.PropParent != null)
        {
            this.transform.parent = GameController.Instance.PropParent.transform;
        }

        owningRoom = null;

        base.Init(prop);
    }

    protected override void InitItemModel()
    {
        if (prop != null)
        {
            Vector2 size = PropDefinition.GetPropColliderSize(prop.PropType);
            // Collider footprint comes from the prop definition. Its height is fixed at 0.65.
            SetColliderSize(new Vector3(size.x, 0.65f, size.y));
            InitPropModel();
        }

        base.InitItemModel();
    }

    public override void UpdateStep(float deltaTime)
    {
        // The base UpdateStep repeats this check.
        if (!GameLoopController.ShouldRunUpdate())
            return;
        
        base.UpdateStep(deltaTime);
    }

    #region InitPropModel

    /// <summary>
    /// Init storage objects for rotations of the model, plus patient helper objects
    /// </summary>
    public void InitPropModel()
    {
        // The order matters. The new mesh must exist before the loaders search it, and
        // SetModelRotation needs ModelDisplay filled.
        CreatePropModel();
        LoadPropModels();
        LoadPropHelpers();
        LoadBinObjects();

        SetModelRotation();

        LoadParticles();
    }

    /// <summary>
    /// Creates the model for this Prop
    /// </summary>
    protected void CreatePropModel()
    {
        if (prop == null || ModelObject == null)
            return;

        // Returns the previous mesh to its pool and clears the cache, so ModelObject below
        // searches for the "Model" child again.
        DestroyModel();

        // The new mesh is parented at the local origin of the model container.
        GameObject propMesh = PropDefinition.GetPropModel(prop.PropType, prop.Level, prop.ModelVariation);
        propMesh.transform.parent = ModelObject.transform;
        propMesh.transform.localPosition = new Vector3(0f, 0f, 0f);
    }

    private void LoadPropModels()
    {
        if (prop == null || ModelObject == null)
            return;

        ModelDisplay = new List<GameObject>();

        int modelChildModels = ModelObject.transform.childCount;
        if (modelChildModels == 0)
            return;

        // The first child of the container is the main model. Its children, minus the two helper
        // containers, are the rotation displays in child order.
        GameObject mainModel = ModelObject.transform.GetChild(0).gameObject;
        modelChildModels = mainModel.transform.childCount;

        for (int i = 0; i < modelChildModels; i++)
        {
            string childName = mainModel.transform.GetChild(i).name;
            if (childName.Equals(patientHelpersObjName) || childName.Equals(staffHelpersObjName))
                continue;

            GameObject rotDisplay = mainModel.transform.GetChild(i).gameObject;
            ModelDisplay.Add(rotDisplay);
        }
    }

    /// <summary>
    /// Loads the PatientHelper objects for this particular mesh
    /// </summary>
    private void LoadPropHelpers()
    {
        if (ModelObject == null)
            return;

        // With more than one child under the container, helpers are searched only in the second
        // child. Otherwise the whole container is searched.
        int SetMeshesCount = ModelObject.transform.childCount;
        Transform targetTransform = ModelObject.transform;
        if (SetMeshesCount > 1)
        {
            targetTransform = ModelObject.transform.GetChild(1);
        }

        // Both lists are rebuilt on each call, so an upgrade drops the helpers of the old mesh.
        PatientHelpers = new List<GameObject>();
        StaffHelpers = new List<GameObject>();

        Transform patientHelpersObjParentTransform = targetTransform.FindDeepChild(patientHelpersObjName); // Since we now expect prop to have a MainModel
        if (patientHelpersObjParentTransform != null)
        {
            int childCount = patientHelpersObjParentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                PatientHelpers.Add(patientHelpersObjParentTransform.GetChild(i).gameObject);
            }
        }

        patientHelpersObjParentTransform = targetTransform.transform.FindDeepChild(staffHelpersObjName);
        if (patientHelpersObjParentTransform != null)
        {
            int childCount = patientHelpersObjParentTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                StaffHelpers.Add(patientHelpersObjParentTransform.GetChild(i).gameObject);
            }
        }
    }

    #endregion   // InitPropModel

    /// <summary>
    /// Updates to display the correct model for this PropController based on the associated Prop's rotation.
    /// </summary>
    public virtual void SetModelRotation()
    {
        // A room-owned prop shows every display at once. Otherwise, only the current rotation's
        // display is shown.
        if (prop == null || ModelObject == null)
            return;

        if (prop.IsRoomOwned)
        {
            if (ModelDisplay != null)
            {
                for (int i = 0; i < ModelDisplay.Count; ++i)
                {
                    if (ModelDisplay[i] != null)
                        ModelDisplay[i].SetActive(true);
                }
            }
            return;
        }

        ToggleModelBasedOnRotation();
    }

    private void LoadParticles()
    {
        particleRenderer = null;

        Transform particleTransform = transform.FindDeepChild(particleSystemName);
        if (particleTransform == null)
            return;

        ParticleSystem particles = particleTransform.GetComponent<ParticleSystem>();
        if (particles != null)
        {
            particleRenderer = particles.GetComponent<Renderer>();
        }
    }

    private void LoadBinObjects()
    {
        // Only bins get state models. For other props, binStateModels keeps its previous value.
        if (prop == null || !prop.IsBin)
            return;

        binStateModels = new List<GameObject>();

        Transform binStateTransform = ModelObject.transform.FindDeepChild(emptyBinModelName);
        if (binStateTransform != null)
        {
            binStateModels.Add(binStateTransform.gameObject);
        }

        binStateTransform = ModelObject.transform.FindDeepChild(mediumBinModelName);
        if (binStateTransform != null)
        {
            binStateModels.Add(binStateTransform.gameObject);
        }

        binStateTransform = ModelObject.transform.FindDeepChild(fullBinModelName);
        if (binStateTransform != null)
        {
            binStateModels.Add(binStateTransform.gameObject);
        }
    }

    /// <summary>
    /// Initializes this prop's model to be part of the room it is in.
    /// </summary>
    public void InitRoomProp(Room room)
    {
        // The coroutine runs to its first yield before this returns. owningRoom is set even when
        // room is null.
        StartCoroutine(RoomPropInitCoroutine(room));
        owningRoom = room;
    }

    private IEnumerator RoomPropInitCoroutine(Room room)
    {
        if (room == null)
            yield break;

        // We need to wait for the end of the frame because the room container sets the collider
        // for each of its children after initializing it.
        yield return new WaitForEndOfFrame();

        // Changing the parent of the model beforehand causes the room's collider to change its position
        // after setting its size.
        // This is necessary to account for prop scaling.

        GameObject propModel = prop.GridItemController.GetGameObject();
        // The prop's scene object is moved under the room's scene object, then moved to the
        // inactive-objects layer.
        GameObject roomModel = room.GridItemController.GetGameObject();
        if (propModel != null && roomModel != null)
        {
            propModel.transform.parent = roomModel.transform;
        }
        SetColliderLayer((int)LayerManager.GetInactiveObjectsLayer());

        SetModelRotation();
    }

    #region ModelRenderer

    public override void UpdateModelPosition(Vector3 position)
    {
        base.UpdateModelPosition(position);
        UpdateModelRenderer();
    }

    protected override bool ShouldDisplayInteractionMesh()
    {
        if (prop != null)
        {
            // The mesh is shown only for interactable props that currently have an interaction
            // cell.
            if (prop.IsInteractable && prop.CurrentInteractionCell != null)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    protected override void UpdateInteractionMeshPosition()
    {
        if (prop != null)
        {
            if (prop.IsInteractable && prop.CurrentInteractionCell != null)
            {
                //positions itself on the free tile next to itself
                InteractionMesh.transform.position = prop.CurrentInteractionCell.Position;
            }
            else
            {
                InteractionMesh.SetActive(false);
            }
        }
        base.UpdateInteractionMeshPosition();
    }

    #endregion   // ModelRenderer

    #region ObjectUpdates

    public void UpdateBinState(int binState)
    {
        if (binStateModels == null || binStateModels.IsEmpty())
            return;

        for (int i = 0; i < binStateModels.Count; ++i)
        {
            // Model 0 always stays on, and the model at binState is turned on alongside it. For
            // example, binState 2 shows models 0 and 2 and hides 1. A state beyond the list shows
            // only model 0.
            bool active = i == binState || i == 0;
            if (binStateModels[i] != null)
                binStateModels[i].gameObject.SetActive(active);
        }
    }

    /// <summary>
    /// Only allows modelRotation to show the correct rotation, used when changing between display states.
    /// </summary>
    protected void ToggleModelBasedOnRotation()
    {
        if (prop == null || ModelObject == null)
            return;

        // A rotation index at or past the display count leaves every display unchanged. For
        // example, with 2 displays, LEFT or RIGHT may fall outside the list.
        if (ModelDisplay != null && (int)prop.CurrentItemRotation < ModelDisplay.Count)
        {
            for (int i = 0; i < ModelDisplay.Count; ++i)
            {
                if (ModelDisplay[i] != null)
                    ModelDisplay[i].SetActive(false);
            }

            int rotationIndex = (int)prop.CurrentItemRotation;
            if (ModelDisplay[rotationIndex] != null)
                ModelDisplay[rotationIndex].SetActive(true);
        }
    }

    public virtual void RotateRoomPropModel(ItemRotation rotation)
    {
        if (ModelObject == null)
        {
            Debug.LogError("No room prop model to rotate, cannot rotate!");
            return;
        }

        // UP and DOWN keep yaw 0 and scale 1. LEFT and RIGHT use yaw -90 and mirror the container
        // with a z scale of -1.
        bool plainRotation = rotation == ItemRotation.UP || rotation == ItemRotation.DOWN;
        float zAngle = plainRotation ? 0f : -90f;
        float zScale = plainRotation ? 1f : -1f;

        Vector3 rotationVector = new Vector3(0f, zAngle, 0f);
        ModelObject.transform.rotation = Quaternion.Euler(rotationVector);
        Vector3 newScale = new Vector3(1f, 1f, zScale);
        ModelObject.transform.localScale = newScale;

        //We don't want to scale prop children since they might be multiple layers of models
        //for different rotations
        int childCount = ModelObject.transform.childCount;
        if (childCount == 0)
            return;

        GameObject prefabArtModelObj = ModelObject.transform.GetChild(0).gameObject;
        // The main model is reset to unit scale and given the same world yaw.
        prefabArtModelObj.transform.localScale = new Vector3(1f, 1f, 1f);
        prefabArtModelObj.transform.rotation = Quaternion.Euler(0f, zAngle, 0f);
    }

    #endregion  // ObjectUpdates

    #region MovementArrows
    public Vector3 GetInteractionDirection()
    {
        if (prop == null)
            return Vector3.zero;

        // Returns Euler angles facing the interaction side. Bench angles are 180 degrees off the
        // regular ones. For example, on RIGHT a bench faces 90 and other props face -90.
        switch (prop.CurrentItemRotation)
        {
            case ItemRotation.UP:
                if (prop.IsBench)
                    return Vector3.zero;
                return new Vector3(0f, 180f, 0f);
            case ItemRotation.RIGHT:
                if (prop.IsBench)
                    return new Vector3(0f, 90f, 0f);
                return new Vector3(0f, -90f, 0f);
            case ItemRotation.DOWN:
                if (prop.IsBench)
                    return new Vector3(0f, 180f, 0f);
                return Vector3.zero;
            case ItemRotation.LEFT:
                if (prop.IsBench)
                    return new Vector3(0f, -90f, 0f);
                return new Vector3(0f, 90f, 0f);
        }
        return Vector3.zero;
    }

    protected override bool ShouldShowMovementArrows()
    {
        bool shouldShowBase = base.ShouldShowMovementArrows();
        // Arrows show only while relocating, and only for rotatable props.
        if (shouldShowBase)
            return prop != null && prop.IsRotatable;

        return false;
    }

    #endregion // MovementArrows

    #region PatientHelpers

    public GameObject GetPatientHelper(int index)
    {
        // Falls back to the model container, which may be null, when the index is out of range or
        // no helpers are loaded.
        if (PatientHelpers == null || index < 0 || index >= PatientHelpers.Count)
            return ModelObject;

        return PatientHelpers[index];
    }

    public virtual GameObject GetStaffHelper(int index)
    {
        // Out-of-range indices return null. This method expects StaffHelpers to have been created
        // by LoadPropHelpers.
        if (index < 0 || index >= StaffHelpers.Count)
            return null;

        return StaffHelpers[index];
    }

    #endregion // PatientHelpers

    public void PropUpgraded()
    {
        // Rebuilds the whole model so that the mesh for the new level is loaded.
        if (prop != null)
            InitPropModel();
    }

    #region ModelRenderer

    public void UpdateModelRenderer()
    {
        if (prop == null)
            return;

        // Room-owned props and bins sort as one group. Other props set each sprite's order
        // separately. Particles are updated in both cases.
        if (prop.IsRoomOwned || prop.PropType == PropType.Bin)
        {
            UpdateComplexPropRenderer();
        }
        else
        {
            UpdateRegularPropRenderer();
        }

        UpdateParticleRenderers();
    }

    private void UpdateRegularPropRenderer()
    {
        if (prop.CenterCell == null)
            return;

        int layerOrder = GetLayerOrder(prop.CenterCell);

        // Set order of all sprite renderers on and underneath the prop.
        SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer spriteRenderer in spriteRenderers)
        {
            // Every sprite renderer in the hierarchy gets the same order, so parts of one prop
            // never interleave with each other.
            spriteRenderer.sortingOrder = layerOrder;
        }
    }

    private void UpdateParticleRenderers()
    {
        // A prop with no center cell gives particles an order of 0.
        int layerOrder = GetLayerOrder(prop.CenterCell);
        if (this.particleRenderer != null)
        {
            particleRenderer.sortingOrder = layerOrder;
        }
    }

    private void UpdateComplexPropRenderer()
    {
        SortingGroup sortingGroup = GetSortingGroup();
        if (sortingGroup == null)
            return;

        GridCell cellForOrdering = null;
        // Props inside a room sort by the room's center cell, so the whole room draws at one
        // depth.
        if (owningRoom != null)
        {
            cellForOrdering = owningRoom.CenterCell;
        }
        else
        {
            cellForOrdering = prop.CenterCell;
        }

        int layerOrder = GetLayerOrder(cellForOrdering);

        sortingGroup.sortingOrder = layerOrder;
    }

    private static int GetLayerOrder(GridCell centerCell)
    {
        if (centerCell == null)
            return 0;

        // Rows dominate columns. For example, GridY 3 and GridX 10 give -1510, which is lower than
        // any cell in row 2, so that cell draws behind row 2.
        int layerOrder = -(centerCell.GridY * 500 + centerCell.GridX);
        return layerOrder;
    }

    private SortingGroup GetSortingGroup()
    {
        // Searches this object and its children. If none is found, a group is added to this object
        // on the "sprite_assets" layer and reused on later calls.
        SortingGroup sortingGroup = GetComponentInChildren<SortingGroup>();
        if (sortingGroup == null)
        {
            sortingGroup = gameObject.AddComponent<SortingGroup>();
            sortingGroup.sortingLayerName = "sprite_assets";
        }
        return sortingGroup;
    }

    #endregion  // ModelRenderer
}
