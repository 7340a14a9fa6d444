// The scenes' and prefabs' own parts, in their plainest form: what the game's screens look up in
// them (each list's cell type, the child groups that code counts or walks, named windows, world
// buttons, show events and button wiring). Unity keeps these in the scene and prefab files; here
// the host registers them with the engine, which applies them as it makes each object.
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
		ShopParts();
	}

	static void WorldParts()
	{
		// Each room and prop prefab holds one movement arrow per ItemRotation.
		SceneData.Holds(typeof(GridItemController), "MovementArrows", null, 4);
	}

	static void ShopParts()
	{
		SceneData.Holds(typeof(RoomListController), "CellPrefab", typeof(ShopCardRoom));
	}
}
