using UnityEngine;
using UnityEngine.UI;

public static partial class SceneParts
{
	static void StaffParts()
	{
		// The equipment lists (staff gear and boosters, global boosters) show their items in EquipmentUIItem cells.
		SceneData.Holds(typeof(EquipmentListController), "CellPrefab", typeof(EquipmentUIItem));
		// The staff details show one gear slot for each of a staff member's equipment slots.
		SceneData.Holds(typeof(StaffListSelectionPanel), "EquipmentSlotsParent", typeof(EquipmentSlotUIItem), HossimSettings.StaffEquipmentSlots);
		// The timed boosters panel shows a slot for each booster slot there can be.
		SceneData.Holds(typeof(GlobalTimedBoostUIPanel), "boosterSlotList", typeof(GlobalTimedBoosterSlotUIItem), GlobalBoosterSlotComponent.MaxBoosterSlots);
		// The timed boosters' world button in the hospital opens the global boosters window.
		SceneData.Holds(typeof(HospitalEnvironmentManager), "WorldTimedBoostersButton", typeof(WorldTimedBoostersButton));
		SceneData.Wires<WorldTimedBoostersButton>(b => b.GetComponent<Button>().onClick.AddListener(() => UIController.Instance.GlobalEffectsController.ToggleVisibility(true)));

		// The staff windows, under the names the code shows and hides them by.
		SceneData.Wires<StaffPanelController>(p => Element(p.gameObject, "staff_overview_list_dialog"));
		SceneData.Wires<StaffInfoUIController>(p => Element(p.gameObject, "staff_info_dialog"));
		SceneData.Wires<StaffSelectionUIController>(p => Element(p.gameObject, "room_staff_panel"));
		SceneData.Wires<StaffHiringUIController>(p => Element(p.gameObject, "hiring_list_panel"));
	}
}
