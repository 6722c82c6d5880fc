// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems,
// UnityEngine.Events): texts, images, buttons with their persistent onClick calls, scroll rects and
// pointer handlers. Nothing is drawn; the state is kept for the start to print.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;
    }

    /// <summary>
    /// Holds the calls set up in the scene, as the inspector's onClick list would.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            calls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray())
            {
                if (!call.target) continue;
                int parameters = call.argument == null ? 0 : 1;
                MethodInfo method = Array.Find(call.target.GetType().GetMethods(),
                    m => m.Name == call.methodName && m.GetParameters().Length == parameters);
                if (method != null) Engine.Invoke(call.target, method, parameters == 0 ? new object[0] : new[] { call.argument });
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public float alpha = 1f;

        /// <summary>
        /// The alpha is set at once, ignoring duration and ignoreTimeScale, unlike Unity, which
        /// fades the rendered alpha over the given duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { this.alpha = alpha; }
    }

    public class Text : Graphic
    {
        public string text = "";
        public int resizeTextMaxSize = 40;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float fill = 1f;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}
