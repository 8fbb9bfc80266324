// Engine stand-in: the UI classes that the scripts use (UnityEngine.UI) and the events they wire
// (UnityEngine.Events), as plain holders. Nothing is drawn; the Player prints them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();

        /// <summary>A copy whose listeners on a mapped target call the target's counterpart.</summary>
        internal UnityEventBase CloneFor(IDictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target != null && map.TryGetValue(d.Target, out object t) ? Delegate.CreateDelegate(d.GetType(), t, d.Method) : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToList().ForEach(d => ((UnityAction)d)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ToList().ForEach(d => ((UnityAction<T0>)d)(arg0));
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.black;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class Dropdown : Selectable
    {
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int current;

        /// <summary>
        /// Setting the current value, or any value with no options, does nothing; otherwise the
        /// value is clamped to the options, kept, and onValueChanged fires.
        /// </summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0)
                    return;
                current = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }
    }
}
