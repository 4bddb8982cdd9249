// Stand-in for Unity's UI, EventSystems and TextMesh Pro types that the scripts call. Nothing is
// drawn: each component keeps the state that the scripts and the host read and write.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        static readonly Material defaultMaterial = new Material();
        public Sprite sprite;
        public Material material = defaultMaterial;

        public virtual Material materialForRendering
        {
            get { return material; }
        }
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float value;

        public void SetValueWithoutNotify(float input)
        {
            value = input;
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool vertical = true;
        public bool horizontal = true;
        Vector2 position = new Vector2(0, 1);
        bool dragging;

        // Starts at the top-left; an axis that does not scroll is held at 0.
        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontal ? position.x : 0, vertical ? position.y : 0); }
        }

        // A wheel step moves a tenth of the way; down goes toward the bottom, or the right when only
        // the horizontal axis scrolls.
        public void OnScroll(PointerEventData data)
        {
            Move(-data.scrollDelta.y * 0.1f, data.scrollDelta.y * 0.1f);
        }

        public void OnInitializePotentialDrag(PointerEventData data)
        {
            dragging = false;
        }

        public void OnBeginDrag(PointerEventData data)
        {
            dragging = true;
        }

        // Dragging the content up or left by a hundred pixels moves a whole step toward the end.
        public void OnDrag(PointerEventData data)
        {
            if (dragging)
            {
                Move(-data.delta.x * 0.01f, -data.delta.y * 0.01f);
            }
        }

        void Move(float x, float y)
        {
            position = new Vector2(Math.Clamp(position.x + x, 0, 1), Math.Clamp(position.y + y, 0, 1));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public GameObject pointerDrag;
        public Vector2 scrollDelta;
        public Vector2 delta;
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerDown,
        PointerUp,
        Scroll,
        InitializePotentialDrag
    }

    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        // Hands a pointer event to every entry of its type.
        public void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }

        void OnEnable()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }

    public class TMP_InputField : MonoBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text = "";
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }
}
