using UnityEngine;

public static partial class SceneParts
{
	static void InputParts()
	{
		// The hospital scene's world camera looks straight down on the floor (screen x along the
		// grid's x, screen y along its z), so a screen point's ray falls on what lies on the cells below it.
		SceneData.Wires<CameraManager>(cameras =>
		{
			Camera.main.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
			Camera.main.transform.position = new Vector3(6f, 50f, 24f);
		});

		// The people prefabs (PatientBase, StaffBase) hold the collider a tap finds them by: a box
		// around the character's model, standing on the floor (the person is scaled up as the code sets).
		SceneData.Wires<MonoPoolObject>(pooled =>
		{
			if (!pooled.name.StartsWith("PatientBase") && !pooled.name.StartsWith("StaffBase")) return;
			BoxCollider box = new GameObject("Collider").AddComponent<BoxCollider>();
			box.transform.SetParent(pooled.transform, false);
			box.center = new Vector3(0f, 0.4f, 0f);
			box.size = new Vector3(0.3f, 0.8f, 0.3f);
		});
	}
}
