/*
 * Shows a production slot in the world as locked, unlocked or holding a ready box, and lets a
 * click collect the finished item. On every FixedUpdate it resolves its slot from ProductionType
 * and from its own sibling index, so the order of sibling objects decides which slot each one
 * shows. Clicks go through OnClick, which does nothing while GameStateManager.IsVisitingHospital
 * is set, and then through TryToClaim. A successful claim plays a sound and spawns sprite and star
 * effects. Start wires up any child Button and finds unassigned displays by child name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ProductionSlotWorldItem : MonoBehaviour
{
	[SerializeField]
	public GameObject LockedSlotDisplay;

	[SerializeField]
	public GameObject UnlockedSlotDisplay;

	[SerializeField]
	public GameObject BoxDisplay;

	public WarehouseProductionType ProductionType;

	// Grab the production slot this corresponds using some logic
	WarehouseProductionComponent prodComponent {
		get {
			// Any other production type falls through to null, which the display treats as locked.
			switch (ProductionType) {
			case WarehouseProductionType.Regular:
				return (Warehouse.PlayerWarehouse != null) ? Warehouse.PlayerWarehouse.Production : null;
			case WarehouseProductionType.InstantBoosters:
				return (ResearchCraftManager.Instance != null) ? ResearchCraftManager.Instance.InstantProduction : null;
			case WarehouseProductionType.TimedBoosters:
				return (ResearchCraftManager.Instance != null) ? ResearchCraftManager.Instance.TimedProduction : null;
			}
			return null;
		}
	}
	WarehouseProductionSlot prodSlot {
		get {
			// The slot index is this object's position among its siblings, so the third child asks
			// for slot 2; a null slot counts as locked.
			return (prodComponent != null) ? prodComponent.GetSlot(this.transform.GetSiblingIndex()) : null;
		}
	}

	void Start () {
		// Check if this object has a button
		Button button = this.GetComponentInChildren<Button>();
		if (button != null) {
			button.onClick.AddListener (OnClick);
		}

		if (LockedSlotDisplay == null) {
			// References assigned in the inspector take priority; only missing ones are searched
			// for by the child names "locked", "unlocked" and "item_box".
			Transform lockedDisplay = this.transform.FindDeepChild ("locked");
			if (lockedDisplay != null) {
				LockedSlotDisplay = lockedDisplay.gameObject;
			}
		}

		if (UnlockedSlotDisplay == null) {
			Transform unlockedDisplay = this.transform.FindDeepChild ("unlocked");
			if (unlockedDisplay != null) {
				UnlockedSlotDisplay = unlockedDisplay.gameObject;
			}
		}

		if (BoxDisplay == null) {
			Transform boxDisplay = this.transform.FindDeepChild ("item_box");
			if (boxDisplay != null) {
				BoxDisplay = boxDisplay.gameObject;
			}
		}
	}

    // Callback for click, using OnClick below
    void OnMouseUpAsButton () {
        // Unity calls this when the mouse is released over the same collider it was pressed on, so
        // clicks on the collider take the same path as the child Button.
        OnClick();
    }

    // Refresh the slot display on fixed updates
	void FixedUpdate () {
        // Polled on every physics step, so the display follows slot changes without needing
        // notifications.
        Refresh(prodSlot);
	}

    public void Refresh(WarehouseProductionSlot slot) {
        // A missing warehouse, a missing manager or no slot at this index all show as locked.
        bool locked = (slot == null);
        bool itemReady = (slot != null && slot.CanClaimItem());
        RefreshDisplay(locked, itemReady);
    }

	void RefreshDisplay(bool locked, bool itemReady) {
		if (LockedSlotDisplay != null) {
			LockedSlotDisplay.SetActive (locked);
		}
		if (UnlockedSlotDisplay != null) {
			UnlockedSlotDisplay.SetActive (!locked);
		}
		if (BoxDisplay != null) {
			// During hospital visits the box stays hidden even when an item is ready.
			BoxDisplay.SetActive(itemReady && !GameStateManager.IsVisitingHospital);
		}
	}

	public void OnClick() {
		// Doing nothing as VH
		if (GameStateManager.IsVisitingHospital) { return; }

        WarehouseProductionSlot slot = prodSlot;
	    if (slot != null && slot.CanClaimItem()) {
            // The sprite is read before TryToClaim, so the effect shows the type the slot held at
            // click time.
            var itemSprite = WarehouseItemDefinition.GetItemSprite(slot.ItemType);
			if (TryToClaim() == true)
			{
				Vector3 screenPos = transform.position;
                float sizeMultiplier = 1f;
                if (ProductionType == WarehouseProductionType.InstantBoosters || ProductionType == WarehouseProductionType.TimedBoosters) {
                    // Booster slots use a 2.5x larger rising sprite; regular production uses 1.
                    sizeMultiplier = 2.5f;
                }
				VFXManager.Instance.CreateWorldSpriteUpParticle(screenPos, itemSprite, sizeMultiplier);

				// The star burst is placed one unit above the slot.
				VFXManager.Instance.CreateWorldParticles(this.transform.position + new Vector3(0, 1f, 0), WorldVFXType.StarBlueBlast);
			}
        }
    }

	public bool TryToClaim() {
        // The slot is resolved again here, so TryToClaim also works when called on its own.
        WarehouseProductionSlot slot = prodSlot;
        if (slot == null) {
            return false;
        }
		// On failure, the warehouse-full message appears only when the warehouse cannot take one
		// more of this item; any other failure returns false silently.
		if (slot.ClaimItem(false) == true)
		{
		    // success play sounds
			AudioManager.Instance.PlaySoundFX(AudioManager.SoundFXType.SimpleBlip);
			return true;
		}
		else
		{
			// Failed to claim due to warehouse capacity
			if (!Warehouse.PlayerWarehouse.CanAddItem (slot.ItemType, 1)) {
				// Display error message //				
				UIController.Instance.ShowInfoMessage(LocalizationManager.GetText("ITEMS_PURCHASE_WAREHOUSEFULL_TEXT"));
			}

		}
		return false;
	}

}
