/*
 * Maps prefab codes, the full type names of the assigned UI prefab components, to those
 * components, so other code can fetch a prefab by a type string. Instance finds the manager in the
 * scene on first use, and Start builds the table. GetPrefab builds the table on demand when it is
 * called before Start, and it logs an error and returns null for an unknown code.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using DoozyUI;

public class UISingletonManager : MonoBehaviour {

    public Transform UIContainer;

    #region Prefabs
    public ConnectionLossDialog ConnectionLossDialogPrefab;
    public GenericOptionDialog GenericOptionDialogPrefab;
    public PremiumSaleUIDialog PremiumSaleDialogPrefab;
    public PurchaseBlockPanel PurchaseBlockPanelPrefab;
    public BlueprintStoreUIPanel BlueprintStorePanelPrefab;
    public BeautyLevelDialog BeautyLevelDialogPrefab;
    public BeautyLevelsListPanel BeautyLevelsListPanelPrefab;
    public PatientLibraryPanel PatientLibraryPanelPrefab;
    public WarehouseUIController WarehouseUIPrefab;
    public SettingsUIController SettingsUIPrefab;
    public GiftBoxUIController GiftBoxUIController;
    public StaffPanelController StaffPanelController;
    public StaffInfoUIController StaffInfoPrefab;
    public ReputationLevelDialog ReputationDialogPrefab;
    public PlayerLevelDialog PlayerLevelDialog;
    #endregion


    /// <summary>
    /// Keys are GetPrefabCode of each prefab's runtime type, so lookups must use the same string,
    /// for example GetPrefabCode(typeof(PlayerLevelDialog)).
    /// </summary>
    private Dictionary<string, MonoBehaviour> definedPrefabs;

    private static UISingletonManager instance;

    public static UISingletonManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<UISingletonManager>();
            }

            return instance;
        }
    }

    void Start() {
        #region Load Prefabs
        // Every prefab field must be assigned, because GetType is called on each one. Each runtime
        // type must also be distinct, because the collection initializer uses Add, which throws on
        // a duplicate key.
        definedPrefabs = new Dictionary<string, MonoBehaviour>(){
            { GetPrefabCode(ConnectionLossDialogPrefab.GetType()) ,    ConnectionLossDialogPrefab },
            { GetPrefabCode(GenericOptionDialogPrefab.GetType()),      GenericOptionDialogPrefab },
            { GetPrefabCode(PremiumSaleDialogPrefab.GetType()),        PremiumSaleDialogPrefab },
            { GetPrefabCode(PurchaseBlockPanelPrefab.GetType()),       PurchaseBlockPanelPrefab },
            { GetPrefabCode(BlueprintStorePanelPrefab.GetType()),      BlueprintStorePanelPrefab },
            { GetPrefabCode(BeautyLevelDialogPrefab.GetType()),        BeautyLevelDialogPrefab },
            { GetPrefabCode(BeautyLevelsListPanelPrefab.GetType()),    BeautyLevelsListPanelPrefab },
            { GetPrefabCode(PatientLibraryPanelPrefab.GetType()),      PatientLibraryPanelPrefab },
            { GetPrefabCode(WarehouseUIPrefab.GetType()),              WarehouseUIPrefab },
            { GetPrefabCode(SettingsUIPrefab.GetType()),               SettingsUIPrefab },
            { GetPrefabCode(GiftBoxUIController.GetType()),            GiftBoxUIController },
            { GetPrefabCode(StaffPanelController.GetType()),           StaffPanelController},
            { GetPrefabCode(StaffInfoPrefab.GetType()),                StaffInfoPrefab },
            { GetPrefabCode(ReputationDialogPrefab.GetType()),         ReputationDialogPrefab },
            { GetPrefabCode(PlayerLevelDialog.GetType()),              PlayerLevelDialog }
        };
        #endregion

    }

    public static MonoBehaviour GetPrefab(string type) {
        if (Instance.definedPrefabs == null) {
            // Reading Instance in the condition above has already set the cached instance, so this
            // call has a target.
            instance.Start();
        }
        if (Instance.definedPrefabs.ContainsKey(type)) {
            return instance.definedPrefabs[type];
        }

        Debug.LogError("No UI prefab found for type " + type);
        return null;
    }

    public static string GetPrefabCode(Type prefabType) {
        // Type.ToString returns the namespace-qualified name, so a type in the global namespace
        // yields just its class name.
        return prefabType.ToString();
    }

}
