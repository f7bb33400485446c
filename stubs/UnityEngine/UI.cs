// Stand-in for the Unity engine (part: UnityEngine.UI). Unity cannot be had here; nothing is drawn.
// The controls keep their values and fire their events as Unity's do; a click or drag is the host
// (or a test) calling OnPointerClick / OnBeginDrag / OnDrag / OnEndDrag. Canvas units are screen pixels.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Only the component's own flag counts here. Unity's also returns false when a parent
        /// CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() { return interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min = 0f, max = 1f, val;
        bool whole;

        public float minValue { get { return min; } set { min = value; Set(val); } }
        public float maxValue { get { return max; } set { max = value; Set(val); } }
        public bool wholeNumbers { get { return whole; } set { whole = value; Set(val); } }
        public float value { get { return val; } set { Set(value); } }

        void Set(float v)
        {
            v = Mathf.Clamp(v, min, max);
            if (whole) v = Mathf.RoundToInt(v);
            if (v == val) return;
            val = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        public class DropdownEvent : UnityEvent<int> { }
        public DropdownEvent onValueChanged = new DropdownEvent();
        public List<OptionData> options = new List<OptionData>();
        int val;

        // As in Unity: kept within the options, and left alone while there are none.
        public int value
        {
            get { return val; }
            set
            {
                if (options.Count == 0) return;
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (value == val) return;
                val = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// A plain field in this stub: setting it fires no event and applies no character limit or
        /// validation, unlike Unity's InputField.
        /// </summary>
        public string text = "";
    }

    // Dragging moves content.anchoredPosition with the pointer (along the allowed axes) and sets
    // velocity in canvas units per second; after the drag, LateUpdate carries content on by velocity
    // over unscaled time while velocity falls by decelerationRate each second (inertia). The content
    // is not held within the viewport.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true, vertical = true, inertia = true;
        public float decelerationRate = 0.135f;
        public Vector2 velocity { get; set; }
        bool dragging, moved;
        Vector2 pointerStart, contentStart;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null) return;
            pointerStart = eventData.position;
            contentStart = content.anchoredPosition;
            velocity = Vector2.zero;
            dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive() || content == null) return;
            Vector2 old = content.anchoredPosition, p = contentStart + (eventData.position - pointerStart);
            if (!horizontal) p.x = old.x;
            if (!vertical) p.y = old.y;
            SetContentAnchoredPosition(p);
            float dt = Time.unscaledDeltaTime > 0 ? Time.unscaledDeltaTime : 1f / 60f;
            velocity = (p - old) / dt;
            moved = true;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            dragging = false;
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position) { content.anchoredPosition = position; }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (dragging)
            {
                if (!moved) velocity = Vector2.Lerp(velocity, Vector2.zero, dt * 10);
                moved = false;
                return;
            }
            if (!inertia) { velocity = Vector2.zero; return; }
            Vector2 v = velocity * Mathf.Pow(decelerationRate, dt);
            if (Mathf.Abs(v.x) < 1) v.x = 0;
            if (Mathf.Abs(v.y) < 1) v.y = 0;
            velocity = v;
            if (v != Vector2.zero) SetContentAnchoredPosition(content.anchoredPosition + v * dt);
        }
    }
}
