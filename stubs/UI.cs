// Stand-in for the engine's UI, pointer event and text components (written for this project, not Unity's code).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Imitates Unity's pointer event interfaces, UI graphics, buttons, sliders, layout groups and
    /// TextMesh Pro text as state, with layouts run by LayoutAll or a forced rebuild.
    /// </summary>
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left
        }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private static Material s_Default;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        public virtual Material material
        {
            get => m_Material != null ? m_Material : s_Default ??= new Material("Default UI Material");
            set => m_Material = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>
        /// Only the flag is checked here, unlike Unity, which also returns false when a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value);
            }
        }

        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        public SliderEvent onValueChanged => m_OnValueChanged;

        private void Set(float v)
        {
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }

    public class LayoutElement : UIBehaviour
    {
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [NonSerialized] private List<RectTransform> m_RectChildren = new List<RectTransform>();

        public RectOffset padding => m_Padding ??= new RectOffset();

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren => m_RectChildren ??= new List<RectTransform>();

        public virtual void CalculateLayoutInputHorizontal()
        {
            // Children that have a LayoutElement with ignoreLayout set are still included here,
            // unlike Unity, which leaves them out.
            rectChildren.Clear();
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i) as RectTransform;
                if (child != null && child.gameObject.activeInHierarchy)
                {
                    rectChildren.Add(child);
                }
            }
        }

        public abstract void CalculateLayoutInputVertical();

        public abstract void SetLayoutHorizontal();

        public abstract void SetLayoutVertical();

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            var area = rectTransform.rect;
            var p = rect.localPosition;
            var s = rect.sizeDelta;
            if (axis == 0)
            {
                // The child is placed through localPosition, measured from the parent rect, with y
                // running down from its top, unlike Unity, which anchors the child to the top-left
                // corner and sets its anchoredPosition.
                p.x = area.x + pos + size * 0.5f;
                s.x = size;
            }
            else
            {
                p.y = area.y + area.height - pos - size * 0.5f;
                s.y = size;
            }
            rect.sizeDelta = s;
            rect.localPosition = p;
        }

        internal static void LayoutAll()
        {
            foreach (var g in Engine.Live<LayoutGroup>())
            {
                Run(g);
            }
        }

        internal static void Run(LayoutGroup g)
        {
            if (!g.IsActive())
            {
                return;
            }
            try
            {
                // Both inputs are calculated before either axis is set, unlike Unity, which
                // calculates and sets the horizontal axis before it calculates the vertical one;
                // an exception is reported and does not stop the other groups.
                g.CalculateLayoutInputHorizontal();
                g.CalculateLayoutInputVertical();
                g.SetLayoutHorizontal();
                g.SetLayoutVertical();
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
        }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            foreach (var g in layoutRoot.GetComponentsInChildren<LayoutGroup>())
            {
                LayoutGroup.Run(g);
            }
        }
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
