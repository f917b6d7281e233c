// Stand-in for Unity's UI, EventSystems and Events: the components hold their values and raise
// their events; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void RemoveAllListeners() { calls.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The enabled EventSystem of the loaded scenes.</summary>
        public static EventSystem current { get { return FindObjectOfType<EventSystem>(); } }
        /// <summary>
        /// Gives Host.PointerOverUI for any pointer id; Unity raycasts the UI under the given
        /// pointer.
        /// </summary>
        public bool IsPointerOverGameObject() { return Host.PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return Host.PointerOverUI; }
    }

    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public int pointerId;
    }
    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1;
        public Type type;
        public Material material;
        /// <summary>Sizes the rect to the sprite's pixels.</summary>
        public void SetNativeSize()
        {
            // The rect takes the sprite's pixel size as it is and the anchors are left alone;
            // Unity also sets anchorMax to anchorMin and divides by the image's pixels per unit.
            Sprite s = overrideSprite ?? sprite;
            if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        public string text = string.Empty;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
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
        public ToggleGroup group;
        bool m_isOn;
        /// <summary>Setting a new value raises onValueChanged; in a group, it turns the others off.</summary>
        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                // Other toggles of the group are found only among the group object's children,
                // inactive ones included; Unity's ToggleGroup reaches every toggle registered with
                // it, wherever it sits.
                if (value && group != null)
                    foreach (Toggle t in group.transform.GetComponentsInChildren<Toggle>(true))
                        if (t != this && t.group == group) t.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
    }

    public class Scrollbar : Selectable
    {
        public float size = 0.2f;
        public float value;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing = Vector2.zero;

        /// <summary>
        /// The engine's layout pass: from the upper left, each active child is sized to the cell
        /// and put in its cell, row by row, as many cells a row as the rect's width holds.
        /// </summary>
        internal void SetLayout()
        {
            RectTransform rt = (RectTransform)transform;
            float width = rt.rect.width - padding.left - padding.right;
            int columns = Mathf.Max(1, Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x)));
            int i = 0;
            foreach (RectTransform child in rt)
            {
                if (!child.gameObject.activeSelf) continue;
                child.anchorMin = child.anchorMax = new Vector2(0, 1);
                child.sizeDelta = cellSize;
                child.anchoredPosition = new Vector2(padding.left + (cellSize.x + spacing.x) * (i % columns) + cellSize.x * child.pivot.x,
                    -padding.top - (cellSize.y + spacing.y) * (i / columns) - cellSize.y * (1 - child.pivot.y));
                i++;
            }
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
