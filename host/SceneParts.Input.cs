using UnityEngine;

public static partial class SceneParts
{
	static void InputParts()
	{
	}
}
