using UnityEngine;

public static partial class SceneParts
{
	static void ShopParts()
	{
		SceneData.Holds(typeof(RoomListController), "CellPrefab", typeof(ShopCardRoom));
	}
}
