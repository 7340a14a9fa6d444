// Stand-in for the Unity engine's UI event system: the pointer event data and handler interfaces.
// No device here: handlers run only when the code or a test calls them.
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) { }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { }
	public interface IDragHandler : IEventSystemHandler { }
	public interface IEndDragHandler : IEventSystemHandler { }

	public class EventSystem : Behaviour
	{
		/// <summary>The scene's gate on UI taps (set by the host): a tap reaches the object only when it allows it.</summary>
		public static System.Func<GameObject, bool> tapFilter;
		internal static bool LetsTap(GameObject go) { return tapFilter == null || tapFilter(go); }
		public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		public bool IsPointerOverGameObject() { return false; }
	}

	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}
}
