// Stand-in of the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems),
// written from the calls that the game makes: texts, images, buttons with onClick listeners,
// toggles, scrollbars, canvases, the selected object (its input module submits it), pointer enter/exit handlers.
// Nothing is drawn; the host prints the state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold }

    public sealed class RectTransform : Transform { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal UnityEventBase Copy() { UnityEventBase e = (UnityEventBase)MemberwiseClone(); e.CopyListeners(); return e; }
        internal abstract void CopyListeners();
    }

    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in m_listeners.ToArray()) a(); }
        internal override void CopyListeners() { m_listeners = new List<UnityAction>(m_listeners); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in m_listeners.ToArray()) a(arg0); }
        internal override void CopyListeners() { m_listeners = new List<UnityAction<T0>>(m_listeners); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        static GameObject s_selected;
        public static EventSystem current { get { return Object.FindObjectOfType<EventSystem>(); } }
        public GameObject currentSelectedGameObject { get { return s_selected; } }
        public void SetSelectedGameObject(GameObject selected) { s_selected = selected; }

        /// <summary>The input module's turn (before the scripts' Updates): its submit button clicks the selected button or flips the selected toggle.</summary>
        internal static void Process()
        {
            StandaloneInputModule m = Object.FindObjectOfType<StandaloneInputModule>();
            if (m == null || s_selected == null || !s_selected.activeInHierarchy || !Input.GetButtonDown(m.submitButton)) return;
            UI.Selectable s = s_selected.GetComponent<UI.Selectable>();
            if (s == null || !s.enabled || !s.interactable) return;
            if (s is UI.Button b) b.onClick.Invoke();
            if (s is UI.Toggle t) t.isOn = !t.isOn;
        }
    }

    public class StandaloneInputModule : Behaviour { public string submitButton = "Submit"; }

    public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
    public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    public class Canvas : Behaviour { }

    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public FontStyle fontStyle;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field that stays null until it is set. Unity's overrideSprite getter
        /// falls back to sprite when no override is set.
        /// </summary>
        [NonSerialized] public Sprite overrideSprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_bIsOn;
        public bool isOn
        {
            get { return m_bIsOn; }
            set { if (m_bIsOn == value) return; m_bIsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        private float m_fValue;
        public float value
        {
            get { return m_fValue; }
            set { m_fValue = Mathf.Clamp01(value); }
        }
    }
}
