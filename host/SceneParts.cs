// The scenes' and prefabs' own parts, in their plainest form: what the game's screens look up in
// them (each list's cell type, the child groups that code counts or walks, named windows, world
// buttons, show events and button wiring). Unity keeps these in the scene and prefab files; here
// the host registers them with the engine, which applies them as it makes each object.
using DoozyUI;
using UnityEngine;

public static partial class SceneParts
{
	static bool registered;

	/// <summary>Registers every part with the engine, once, before the first scene loads.</summary>
	public static void Register()
	{
		if (registered) return;
		registered = true;
		WorldParts();
		InputParts();
		ShopParts();
		ManagementParts();
		PatientParts();
		StaffParts();
		OnlineParts();
		SettingsParts();
		TutorialParts();
		QueueParts();
	}

	static void WorldParts()
	{
		// Each room and prop prefab holds one movement arrow per ItemRotation.
		SceneData.Holds(typeof(GridItemController), "MovementArrows", null, 4);
		// Each world button's label is a text object.
		SceneData.Holds(typeof(WorldUI.WorldUIButton), "ButtonLabel", typeof(TMPro.TextMeshProUGUI));
		// The hospital's sign carries a button: a tap frames the sign and opens the name dialog.
		SceneData.Wires<MainUIController>(m => m.HospitalSignNameText.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => UIController.Instance.PlayerNameDialog.ZoomToDialog()));
	}

	/// <summary>A child of the owner carrying the DoozyUI element of that name (a window the code shows by name).</summary>
	static UIElement ChildElement(Component owner, string elementName)
	{
		var child = new GameObject(elementName);
		child.transform.SetParent(owner.transform, false);
		return Element(child, elementName);
	}

	/// <summary>The scene's DoozyUI element on that object, under the name the code shows and hides it by.</summary>
	static UIElement Element(GameObject on, string elementName)
	{
		UIElement element = on.GetComponent<UIElement>() ?? on.AddComponent<UIElement>();
		element.elementName = elementName;
		return element;
	}
}
