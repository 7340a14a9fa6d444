/*
 * Scene singleton that says which player input the hospital takes. A visited neighbour's hospital
 * can be looked around but not changed (no selecting, building or moving); UpdateAllowedInput
 * sets this from the game state when a visit starts or ends.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static InputManager instance;

	public static InputManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<InputManager>();
			}
			return instance;
		}
	}

	/// <summary>Selecting, building and moving things in the hospital.</summary>
	public bool HospitalInputAllowed { get; private set; }

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		UpdateAllowedInput();
	}

	public void UpdateAllowedInput()
	{
		HospitalInputAllowed = !GameStateManager.IsVisitingHospital;
	}
}
