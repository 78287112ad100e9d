// Stand-in for UnityEngine.EventSystems: pointer handler interfaces, PointerEventData, and the host's pointer input
using System;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems {
	/// <summary>
	/// Holds only the two positions. Unity's PointerEventData also carries the button, the delta,
	/// raycast results and the pressed and dragged objects.
	/// </summary>
	public class PointerEventData {
		public Vector2 position, pressPosition;
	}
	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine {
	// The EventSystem's part: the host names the UI object under the pointer.
	public static partial class EngineHost {
		static PointerEventData press;
		static GameObject pressed, dragged, clicked;
		static bool dragging;

		public static void PointerDown(GameObject target, Vector2 screen) {
			Input.mousePosition = screen;
			Input.held = true;
			Input.downFrame = frame + 1;
			press = new PointerEventData { position = screen, pressPosition = screen };
			dragging = false;
			var ped = press;
			clicked = Handler<IPointerClickHandler>(target);
			dragged = Handler<IDragHandler>(target);
			pressed = Send<IPointerDownHandler>(Handler<IPointerDownHandler>(target), h => h.OnPointerDown(ped)) ?? clicked;
		}

		public static void PointerMove(Vector2 screen) {
			Input.mousePosition = screen;
			var ped = press;
			if (ped == null) return;
			ped.position = screen;
			if (dragged == null) return;
			// Begin-drag fires on the first move, without the pixel drag threshold that Unity's
			// EventSystem waits for.
			if (!dragging) {
				dragging = true;
				Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(ped));
			}
			Send<IDragHandler>(dragged, h => h.OnDrag(ped));
		}

		public static void PointerUp(Vector2 screen) {
			Input.mousePosition = screen;
			Input.held = false;
			Input.upFrame = frame + 1;
			var ped = press;
			if (ped == null) return;
			press = null;
			ped.position = screen;
			Send<IPointerUpHandler>(pressed, h => h.OnPointerUp(ped));
			if (dragging) Send<IEndDragHandler>(dragged, h => h.OnEndDrag(ped));
			// A click needs only a release within 10 pixels of the press. Unity also requires the
			// release to be over the object that was pressed.
			if ((screen - ped.pressPosition).magnitude < 10) Send<IPointerClickHandler>(clicked, h => h.OnPointerClick(ped));
		}

		static bool Usable(Component c) => !c.destroyed && c.gameObject.Live && (!(c is Behaviour b) || b.enabled);

		// Like ExecuteEvents.GetEventHandler: the object itself or the nearest parent with a handler.
		static GameObject Handler<T>(GameObject go) {
			for (var t = go ? go.transform : null; t != null; t = t.parent)
				if (t.gameObject.comps.Any(c => c is T && Usable(c))) return t.gameObject;
			return null;
		}

		static GameObject Send<T>(GameObject go, Action<T> call) {
			if (!go) return null;
			foreach (var c in go.comps.ToArray())
				if (c is T h && Usable(c)) {
					try { call(h); } catch (Exception e) { Report(e); }
				}
			return go;
		}
	}
}
