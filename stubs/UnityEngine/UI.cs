// Stand-ins for the game engine's UI components (the engine is not on these machines): state
// only, with the click and value events a button, toggle or slider raises.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action a) { listeners.Add(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
	}
	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> a) { listeners.Add(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T v) { foreach (Action<T> a in listeners.ToArray()) a(v); }
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public RectTransform rectTransform => gameObject.GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
	}
	public class MaskableGraphic : Graphic { }


	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		public Type type { get; set; }
	}


	public class Selectable : Behaviour
	{
		public bool interactable { get; set; } = true;
		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		/// <summary>
		/// Nothing in this stub raises onClick; Unity's Button invokes it on a pointer click or
		/// submit, here it fires only when something calls Invoke.
		/// </summary>
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public class ToggleEvent : UnityEvent<bool> { }
		bool on;
		public ToggleEvent onValueChanged { get; } = new ToggleEvent();
		/// <summary>
		/// A change fires onValueChanged but leaves graphic untouched, while Unity also fades the
		/// graphic in or out to show the new state.
		/// </summary>
		public bool isOn { get => on; set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
		public Graphic graphic { get; set; }
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		float current;
		public SliderEvent onValueChanged { get; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public float value
		{
			get => current;
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (current == v) return;
				current = v; onValueChanged.Invoke(v);
			}
		}
	}

}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();
		public int pixelDragThreshold { get; set; } = 10;
		/// <summary>No UI is drawn, so no pointer is ever over a UI element.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
	}
	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
	}
	public struct RaycastResult { public GameObject gameObject { get; set; } }
}

namespace UnityEngine.Animations
{
	public enum Axis { None = 0, X = 1, Y = 2, Z = 4 }
}
