// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): UI components, events and clicks, without layout or drawing; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_listeners = new List<Delegate>();

        /// <summary>A new event of the same type whose listeners are passed through retarget.</summary>
        internal UnityEventBase CloneWith(Func<Delegate, Delegate> retarget)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in m_listeners) copy.m_listeners.Add(retarget(d));
            return copy;
        }
    }

    /// <summary>A listener's exception is logged and the others still run.</summary>
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { m_listeners.Add(call); }

        public void Invoke()
        {
            foreach (Delegate d in m_listeners.ToArray())
            {
                try
                {
                    ((UnityAction)d)();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>A listener's exception is logged and the others still run.</summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in m_listeners.ToArray())
            {
                try
                {
                    ((UnityAction<T0>)d)(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        /// <summary>Null unless set.</summary>
        public static EventSystem current
        {
            // Unity sets current itself when an EventSystem is enabled; this stub never does.
            get { return Engine.W.eventSystem; }
            set { Engine.W.eventSystem = value; }
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped; Unity keeps it in the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static readonly EventFunction<IPointerClickHandler> s_pointerClick = (handler, data) =>
        {
            PointerEventData pointer = data as PointerEventData;
            if (pointer == null) throw new ArgumentException("Invalid type: " + data?.GetType() + " passed to event expecting PointerEventData");
            handler.OnPointerClick(pointer);
        };

        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return s_pointerClick; } }

        /// <summary>
        /// Calls functor on each handler component of the target that is active and enabled; an
        /// exception is logged and the next handler runs. True when there was a handler.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            List<T> handlers = new List<T>();
            foreach (Component c in target.m_components)
            {
                if (c is T handler && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(handler);
            }
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }
    }

    public enum EventTriggerType
    {
        PointerClick,
    }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        List<Entry> m_triggers = new List<Entry>();

        public List<Entry> triggers
        {
            get { return m_triggers; }
            set { m_triggers = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            foreach (Entry entry in m_triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerClick && entry.callback != null) entry.callback.Invoke(eventData);
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_color = Color.white;
        Material m_material;

        public virtual Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }

        /// <summary>A default material of its own when none was set.</summary>
        public virtual Material material
        {
            get
            {
                // Unity returns a shared default material when none is set and does not store it;
                // here each Graphic creates and keeps its own.
                if (m_material == null) m_material = Material.CreateDefault();
                return m_material;
            }
            set { m_material = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        /// <summary>
        /// The canvasRenderer alpha goes linearly to alpha over duration seconds of game time; at
        /// once when duration is 0 or, as in Unity, when the object is inactive.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            // ignoreTimeScale is not used, so the fade always runs on game time; Unity uses
            // unscaled time when it is true.
            canvasRenderer.Fade(alpha, gameObject.activeInHierarchy ? duration : 0f);
        }

        internal override void OnDeactivated()
        {
            CanvasRenderer cr = GetComponent<CanvasRenderer>();
            if (cr != null) cr.StopFade();
        }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        ButtonClickedEvent m_onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_onClick; }
            set { m_onClick = value; }
        }

        /// <summary>Invokes onClick when the button is interactable, active and enabled.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable) return;
            m_onClick.Invoke();
        }
    }

    public class Scrollbar : Selectable
    {
        float m_value;

        /// <summary>Clamped to 0..1.</summary>
        public float value
        {
            get { return m_value; }
            set { m_value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        private string m_text = "";

        // Shown by the Text on the same object.
        public string text
        {
            get { return m_text; }
            set
            {
                m_text = value;
                // Unity updates the Text that the field's textComponent references, which may sit
                // on another object, and applies the character limit and validation; this stub
                // only looks on the same object.
                Text shown = GetComponent<Text>();
                if (shown != null) shown.text = value;
            }
        }
    }
}
