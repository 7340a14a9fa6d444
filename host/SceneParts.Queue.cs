using System.Reflection;
using UnityEngine;

public static partial class SceneParts
{
	static void QueueParts()
	{
		// The room panel's queue panel: a place for each person a room's queue holds, in a column a
		// unit apart, under the panel's drag-and-drop group, which takes a drop on the place nearest
		// the pointer within half a place.
		SceneData.Holds(typeof(RoomQueueController), "QueuePlaces", typeof(PersonQueueItem), HossimSettings.RoomQueueLimit);
		SceneData.Wires<PersonQueueItem>(place => place.transform.localPosition = new Vector3(0f, -place.transform.GetSiblingIndex(), 0f));
		SceneData.Wires<RoomQueueController>(q =>
		{
			DragDropGroup group = q.gameObject.AddComponent<DragDropGroup>();
			typeof(DragDropGroup).GetField("maxDropDistance", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(group, 0.5f);
		});
	}
}
