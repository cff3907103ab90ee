// Stand-in for UnityEngine.EventSystems (Unity is not available here): the pointer and drag handler interfaces and
// the event data; Pointer.Click sends pointer down, up and click as Unity's event system does for a tap.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData { public bool used { get; private set; } public void Use() { used = true; } }
	public class PointerEventData : BaseEventData
	{
		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 scrollDelta { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	// What a tap or a drag on an object sends to its handlers: only to behaviours that are active and enabled.
	public static class Pointer
	{
		static IEnumerable<T> _Handlers<T>(GameObject pObject) where T : class
		{
			foreach (Component lComponent in pObject.GetComponents<Component>())
				if (lComponent is T lHandler && (!(lComponent is Behaviour lBehaviour) || lBehaviour.isActiveAndEnabled)) yield return lHandler;
		}
		public static void Down(GameObject pObject, PointerEventData pData)
		{
			foreach (IPointerDownHandler lHandler in _Handlers<IPointerDownHandler>(pObject)) lHandler.OnPointerDown(pData);
			if (pObject != null && pObject.activeInHierarchy) pObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		public static void Up(GameObject pObject, PointerEventData pData)
		{
			foreach (IPointerUpHandler lHandler in _Handlers<IPointerUpHandler>(pObject)) lHandler.OnPointerUp(pData);
			if (pObject != null && pObject.activeInHierarchy) pObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		public static void Click(GameObject pObject)
		{
			PointerEventData lData = new PointerEventData { pointerPress = pObject, position = Input.mousePosition };
			Down(pObject, lData);
			Up(pObject, lData);
			if (pObject == null || !pObject.activeInHierarchy) return;
			foreach (IPointerClickHandler lHandler in _Handlers<IPointerClickHandler>(pObject)) lHandler.OnPointerClick(lData);
			if (pObject != null && pObject.activeInHierarchy) pObject.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}
	}
}
