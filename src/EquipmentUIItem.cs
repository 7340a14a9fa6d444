using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;
using TMPro;

//equipment ui item in the inventory. contains image bg/selection graphical images
//player can equip this item in an equipment slot and get bonues/see effects
public class EquipmentUIItem : WarehouseUIItem
{
	public TextMeshProUGUI StoredText; //player own some amount of these items - update
	public Sprite SelectedBg; //bg if selected item else unselected bg is shown
	public Sprite UnselectedBg;
	public TextMeshProUGUI BottomText; //bottom text to describe effect of item or no of items in store etc

	//player can select only one of these items at a time
	private static EquipmentUIItem selectedItem;
	public static EquipmentUIItem SelectedItem
	{
		get
		{
			return selectedItem;
		}
		set
		{
			if(selectedItem != null)
			{
				selectedItem.RefreshSelected(false);
			}
			
			selectedItem = value;
			if(selectedItem != null)
			{
				selectedItem.RefreshSelected(true);
			}
		}
	}
	


	//contain all images in the ui items for shading/unshading items for when item is not owned
	private Image[] allImages;

	protected override void Awake()
	{
		base.Awake();
		allImages = GetComponentsInChildren<Image>();
	}
	
	public override void Refresh()
	{
		base.Refresh();
		if(ItemType == WarehouseItemType.NONE)
			return;

		RefreshBottomText(string.Empty);

		int totalStocks = Warehouse.PlayerWarehouse.GetItemStocks(ItemType);
		UpdateStoredText(totalStocks);
	}
	
	//images are shown in grayscale if the player owns none of this item
	protected virtual void UpdateImagesMaterial()
	{
		int totalStocks = Warehouse.PlayerWarehouse.GetItemStocks(ItemType);
		UpdateImagesMaterial(totalStocks == 0);
	}
	
	//shows item bonuses: room or staff equipment effects, or booster effects for the given patient or staff
	public virtual void RefreshPersonEffects(Person person)
	{
		if(WarehouseItemDefinition.IsItemRoomEquippable(ItemType))
		{
			ShowRoomEquipmentEffects();
		} else if(WarehouseItemDefinition.IsItemEquippable(ItemType))
		{
			ShowStaffEquipmentEffects();
		} else if(person == null)
		{
			return;
		} else if(person as Patient != null)
		{
			Patient patient = person as Patient;
			ShowPatientBoosterEffects(patient);
		} else {
			Staff staff= person as Staff;
			ShowStaffBoosterEffects(staff);
		}
	}

	//stored number of items display
	public virtual void UpdateStoredText(int stocked)
	{
		if(StoredText != null)
		{
			string text = LocalizationManager.GetText("ITEMS_YOUOWN_TEXT");
			string formattedText = string.Format(text, stocked);
			StoredText.text = formattedText;
		}
	}
	
	//bottom text to show bonuses etc
	public void RefreshBottomText(string text)
	{
		if(BottomText != null)
		{
			BottomText.text = text;
		}
	}
	
	public void UpdateImagesMaterial(bool grayscale)
	{
		Material mat = grayscale ? ResourcesManager.Instance.GrayscaleMat : null;
		for(int i = 0; i < allImages.Length; i++)
		{
			if(allImages[i] != null)
			{
				allImages[i].material = mat;
			}
		}
	}
	
	public override void OnClick()
	{
		if(!CanClick())
			return;

		base.OnClick();
		SelectedItem = this;
	}
	
	protected override bool CanClick()
	{
		int totalStocks = Warehouse.PlayerWarehouse.GetItemStocks(ItemType);
		return totalStocks > 0;
	}
	
	//show selected item but do not equip in the slot - item will be in pending item state in the ui item
	public virtual void RefreshSelected(bool selected)
	{
		Sprite bg = selected ? SelectedBg : UnselectedBg;
		if(Background != null && bg != null)
		{
			Background.sprite = bg;
		}
	}
	
	//item effects code
	private void ShowStaffEquipmentEffects()
	{
		int skill = WarehouseItemDefinition.GetItemSkillBonus(ItemType);
		int cha = WarehouseItemDefinition.GetItemCharismaBonus(ItemType);
		int sta = WarehouseItemDefinition.GetItemStaminaBonus(ItemType);
		
		StringBuilder textBuilder = new StringBuilder();
		if(skill > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.Skill));
			textBuilder.Append(" +");
			textBuilder.Append(skill);
			textBuilder.Append(" ");
		}
		if(cha > 0)
		{			
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.Charisma));
			textBuilder.Append(" +");
			textBuilder.Append(cha);
			textBuilder.Append(" ");
		}
		if(sta > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.Stamina));
			textBuilder.Append(" +");
			textBuilder.Append(sta);
		}
		
		
		RefreshBottomText(textBuilder.ToString());
	}
	
	private void ShowRoomEquipmentEffects()
	{
		int income = WarehouseItemDefinition.GetItemRoomIncomeBonus(ItemType);
		int health = WarehouseItemDefinition.GetItemRoomHealthBonus(ItemType);
		int happiness = WarehouseItemDefinition.GetItemRoomHappinessBonus(ItemType);
		int time = WarehouseItemDefinition.GetItemRoomTimeBonus(ItemType);
		StringBuilder textBuilder = new StringBuilder();

		if(income > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.Coin));
			textBuilder.Append(" +");
			textBuilder.Append(income);
			textBuilder.Append(" ");
		}
		
		if(health > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.RedCross));
			textBuilder.Append(" +");
			textBuilder.Append(health);
			textBuilder.Append(" ");
		}

		if(happiness > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace));
			textBuilder.Append(" +");
			textBuilder.Append(happiness);
			textBuilder.Append(" ");
		}

		if(time > 0)
		{
			textBuilder.Append(UIUtil.GetInlineIcon(UIUtil.IconType.Clock));
			textBuilder.Append(" -");
			string text = string.Format(LocalizationManager.GetText("TIME_SECONDS"), time);
			textBuilder.Append(text);
		}
		
		RefreshBottomText(textBuilder.ToString());
	}
	
	//applying booster to patient shows its health and happiness bonus
	private void ShowPatientBoosterEffects(Patient patient)
	{
		if(patient == null || patient.Illness == null)
			return;
		
		Illness illness = patient.Illness;
		string result = string.Empty;
		
		string stats = string.Empty;
		string longStats = string.Empty;
		string plus = "+";
		
		float healthBonus = WarehouseItemDefinition.GetPatientEffectiveHealthBonus(ItemType);
		float happinessBonus = WarehouseItemDefinition.GetPatientEffectiveHappinessBonus(ItemType);

		string healthStats = string.Empty;
		if(healthBonus > 0)
		{
			healthStats = UIUtil.GetInlineIcon(UIUtil.IconType.RedCross) + plus + string.Format("{0:0%}", healthBonus) + " ";
		}
		
		string happinessStats = string.Empty;
		if(happinessBonus > 0)
		{
			happinessStats = UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace) + plus + string.Format("{0:0%}", happinessBonus);
		}
		
		stats = healthStats + happinessStats;
		longStats = stats;
		
		result = longStats;
		RefreshBottomText(result);
	}
	
	//staff booster effects on energy and happiness
	private void ShowStaffBoosterEffects(Staff staff)
	{
		if(staff == null)
			return;
		
		string result = string.Empty;
		
		string plus = "+";
		
		int staffTotalStamina = staff.GetTotalStamina();
		
		var handyman = staff as Handyman;
		if(handyman != null)
		{
			staffTotalStamina = handyman.GetMaxSupplies();
		}

		string staminaStats = string.Empty;
		float staminaBonus = WarehouseItemDefinition.GetEffectiveStaffEnergyBonus(ItemType, staffTotalStamina);
		if(staminaBonus > 0)
		{
			staminaStats = UIUtil.GetInlineIcon(UIUtil.IconType.Energy) + plus + string.Format("{0:0%}", staminaBonus) + " ";
		}
		
		string happinessStats = string.Empty;
		float happinessBonus = WarehouseItemDefinition.GetStaffEffectiveHappinessBonus(ItemType);
		if(happinessBonus > 0)
		{
			happinessStats = UIUtil.GetInlineIcon(UIUtil.IconType.HappyFace) + plus + string.Format("{0:0%}", happinessBonus);
		}
		
		result = staminaStats + happinessStats;
		RefreshBottomText(result);
	}
}
