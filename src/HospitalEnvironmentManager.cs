/*
 * Animates the hospital scenery. On a randomized timer it swings a few randomly chosen trees,
 * using the trees collected in Awake. On request it shows or hides each region's construction
 * model according to whether that region's blocks are open. Instance finds the scene object on
 * first access and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HospitalEnvironmentManager : MonoBehaviour {

    private static HospitalEnvironmentManager instance = null;

    [Header ("Tree Options")]
    public int interval = 10;
    public const int treesPerActivateInterval = 5;
    float lastActivate = 0;
    /// <summary>
    /// Starts at zero, so the first Update swings trees at once.
    /// </summary>
    int activateInterval = 0;

    [SerializeField] List<GameObject> RegionConstructionModels;

    public GameObject OuterWall;

    TreeAnimation[] trees = null;

    public GameObject Floor;

    public static HospitalEnvironmentManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<HospitalEnvironmentManager> ();
            }
            return instance;
        }
    }

    void Awake () {
        trees = FindObjectsOfType<TreeAnimation> ();
    }

    void Update () {
        if (Time.time - lastActivate >= activateInterval) {
            StartCoroutine (ActivateRandomTrees ());
            lastActivate = Time.time;
            // Random.Range excludes its int maximum, so with interval 10 the next wait is 8 to 11
            // seconds.
            activateInterval = Random.Range (interval - 2, interval + 2);
        }
    }

    public void UpdateEnvironment () {
        UpdateBlockRegionConstructionObjects ();
    }

    /// <summary>
    /// Sets the active state upon each object in the RegionConstructionObjects list
    /// based on the open state of the corresponding blocks in the BlockManager region list.
    /// </summary>
    public void UpdateBlockRegionConstructionObjects () {

        if (RegionConstructionModels == null) {
            return;
        }

        // The list position doubles as the region index passed to BlockManager.
        for (int i = 0; i < RegionConstructionModels.Count; i++) {
            List<GridBlock> blocksInRegion = BlockManager.Instance.GetBlocksInRegion (i);
            if (blocksInRegion.IsEmpty ()) {
                continue;
            }

            // Only the first block decides the state; the model shows while the region is still
            // closed.
            bool open = blocksInRegion[0].IsOpen;

            if (RegionConstructionModels[i] != null) {
                RegionConstructionModels[i].SetActive (!open);
            }
        }
    }

    IEnumerator ActivateRandomTrees () {
        if (trees.Length == 0) {
            yield break;
        }

        for (int i = 0; i < treesPerActivateInterval; i++) {
            // Indices may repeat, so one tree can swing twice in a burst.
            int randomIndex = Random.Range (0, trees.Length);

            trees[randomIndex].Swing ();
            yield return new WaitForSeconds (0.1f);
        }
    }
}
