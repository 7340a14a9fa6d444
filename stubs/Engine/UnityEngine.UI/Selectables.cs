// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable and Button. They hold their state;
// Button.onClick is a UnityEvent whose listeners run on Invoke or on a pointer click (a tap) while
// the button is interactable and the scene's input lets the tap through. Listeners added at run time are not copied by Instantiate, as in Unity.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		// Interactable when set so and no CanvasGroup above it blocks interaction.
		public virtual bool IsInteractable()
		{
			if (!interactable) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				var group = t.gameObject.GetComponentDirect(typeof(CanvasGroup)) as CanvasGroup;
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return true;
		}

		public virtual void Select()
		{
			var eventSystem = EventSystem.current;
			if (eventSystem != null) eventSystem.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsActive() && IsInteractable() && EventSystem.LetsTap(gameObject)) m_OnClick.Invoke();
		}
	}
}
