// Stand-in for the DoozyUI plug-in (DoozyUI): UIElement shows and hides (no animation: at once),
// flips isVisible, activates its GameObject on Show and deactivates it on a disabling Hide, and
// raises its in/out animation events (the in-animation's only when a hidden element shows);
// UIManager shows or hides every element of a given name and keeps its sound on/off state in
// PlayerPrefs.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI
{
	public class UIElement : MonoBehaviour
	{
		// Set per element in the scene; a blank element gets a name of its own so that showing it
		// by name shows it alone (copies made by Instantiate share it, as in Unity).
		public string elementName;
		public bool isVisible { get; private set; }

		public readonly UnityEvent OnInAnimationsStart = new UnityEvent();
		public readonly UnityEvent OnInAnimationsFinish = new UnityEvent();
		public readonly UnityEvent OnOutAnimationsStart = new UnityEvent();
		public readonly UnityEvent OnOutAnimationsFinish = new UnityEvent();

		public UIElement() { elementName = "UIElement" + GetInstanceID(); }

		public void Show(bool instantAction)
		{
			if (isVisible && gameObject.activeSelf) return;
			gameObject.SetActive(true);
			isVisible = true;
			OnInAnimationsStart.Invoke();
			OnInAnimationsFinish.Invoke();
		}

		public void Hide(bool instantAction, bool shouldDisable = true)
		{
			isVisible = false;
			OnOutAnimationsStart.Invoke();
			OnOutAnimationsFinish.Invoke();
			if (shouldDisable) gameObject.SetActive(false);
		}
	}

	public static class UIManager
	{
		public static bool isSoundOn { get { return PlayerPrefs.GetInt("DoozyUI.isSoundOn", 1) == 1; } }
		public static void ToggleSound() { PlayerPrefs.SetInt("DoozyUI.isSoundOn", isSoundOn ? 0 : 1); PlayerPrefs.Save(); }

		public static void ShowUiElement(string elementName, bool instantAction = false)
		{
			foreach (var e in Elements(elementName)) e.Show(instantAction);
		}

		public static void HideUiElement(string elementName, bool instantAction = false, bool shouldDisable = true)
		{
			foreach (var e in Elements(elementName)) e.Hide(instantAction, shouldDisable);
		}

		// The live elements of that name, active or not (a hidden element is inactive).
		static UIElement[] Elements(string elementName)
		{
			return GameObject.All.Where(g => !g.isAsset && !g.destroyed)
				.SelectMany(g => g.GetComponents<UIElement>())
				.Where(e => e.elementName == elementName).ToArray();
		}
	}
}
