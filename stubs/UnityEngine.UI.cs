// Stand-in for the Unity engine's UI, events, event system and TextMeshPro parts, which can't run
// here: only the members that the scripts in src/ and the example call. It renders nothing.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        Action<T0> calls;

        public void AddListener(Action<T0> call)
        {
            calls += call;
        }

        public void Invoke(T0 arg0)
        {
            calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        public Camera pressEventCamera;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>
        /// Fires the event only when the value changes.
        /// </summary>
        protected static void Change<T>(ref T field, T value, UnityEvent<T> onValueChanged)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// A click does nothing while the button is not interactable.
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// A click here ignores which pointer button was used and whether the object is active,
        /// unlike Unity's Button, which acts only on a left click while active and interactable.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        bool on = true;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        public bool isOn
        {
            get => on;
            set => Change(ref on, value, onValueChanged);
        }
    }

    public class Slider : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            // The value is not clamped in this stub, unlike Unity's Slider, which keeps it between
            // minValue and maxValue.
            set => Change(ref current, value, onValueChanged);
        }
    }

    public class Scrollbar : Selectable
    {
        float current;

        public UnityEvent<float> onValueChanged { get; } = new UnityEvent<float>();

        public float value
        {
            get => current;
            set => Change(ref current, Mathf.Clamp01(value), onValueChanged);
        }
    }

    public class Image : MonoBehaviour
    {
        /// <summary>
        /// fillAmount is stored unclamped here, unlike Unity's Image, which clamps it to 0..1.
        /// </summary>
        public float fillAmount { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
    }
}
