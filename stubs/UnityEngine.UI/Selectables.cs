// Stand-in for UnityEngine.UI selectables (Selectable, Button, Toggle, Slider); Press() stands in for a tap.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        // Unity also refuses when an enabled CanvasGroup on this object or a parent is not interactable.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // Stand-in only: a tap through the EventSystem.
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            // The EventSystem logs a handler's exception and goes on.
            try { m_OnClick.Invoke(); } catch (Exception e) { Engine.Report(e); }
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        // Stand-in only: a tap flips the toggle when it can be clicked.
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            try { isOn = !isOn; } catch (Exception e) { Engine.Report(e); }
            return true;
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_MaxValue = 1, m_Value;
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; this.value = m_Value; } }
        public virtual float value { get => m_Value; set => m_Value = Mathf.Clamp(value, 0, m_MaxValue); }
    }
}
