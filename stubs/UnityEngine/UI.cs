// Stand-in for the Unity engine's UI and event system: graphics that keep their colour, sprite and
// text, a Button whose click (from the host's pointer events) runs onClick, and an InputField that
// takes the host's typing while focused. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped, while Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() { return isActiveAndEnabled; }
    }

    /// <summary>Like the engine's, current is the enabled event system; while none is, no UI event is delivered.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's nine anchors are named, in Unity's order, so their values match.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        /// <summary>Interactable, and not under a canvas group that turned interaction off.</summary>
        public bool IsInteractable()
        {
            if (!interactable)
                return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled)
                {
                    if (!g.interactable)
                        return false;
                    if (g.ignoreParentGroups)
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing here, while Unity makes this the event system's selected object.
        /// </summary>
        public virtual void Select()
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// Unity clicks only for the left button; this stub ignores eventData.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
                onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public int characterLimit;
        string m_Text = "";
        bool m_Focused;

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
                onValueChanged.Invoke(m_Text);
            }
        }

        public override void Select()
        {
            ActivateInputField();
        }

        /// <summary>
        /// Focus is taken at once, while Unity activates the field on its next update.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
                m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused)
                return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        /// <summary>A key pressed on the keyboard while this field has the focus.</summary>
        internal void KeyboardInput(char c)
        {
            if (!m_Focused || !IsActive())
                return;
            if (c == '\b')
                text = m_Text.Length > 0 ? m_Text.Substring(0, m_Text.Length - 1) : m_Text;
            else if (c == '\n')
                DeactivateInputField();
            else if (characterLimit == 0 || m_Text.Length < characterLimit)
                text = m_Text + c;
        }
    }

    public class LayoutGroup : UIBehaviour { }

    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Empty: unlike Unity, no layout is recomputed.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}
