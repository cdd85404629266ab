// Stand-in for Unity's UI components (UnityEngine.UI): Graphic, Image, Text, Button, Toggle/ToggleGroup, InputField, ScrollRect; state only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get => m_Color;
            set => m_Color = value;
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // Unity's rules: turning a grouped toggle on turns the group's others off (each fires its event);
    // turning the last one off is refused. Only active, enabled toggles are grouped.
    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => m_Group;
            set => SetToggleGroup(value, true);
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value);
        }

        private void OnEnable() => SetToggleGroup(m_Group, false);

        private void OnDisable() => SetToggleGroup(null, false);

        private void SetToggleGroup(ToggleGroup newGroup, bool setMember)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMember)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && isActiveAndEnabled)
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && isActiveAndEnabled)
            {
                // There is no allowSwitchOff here, so the group always refuses to turn its last
                // toggle off, which Unity does only when allowSwitchOff is false.
                if (m_IsOn || !m_Group.AnyTogglesOn())
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged?.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        // Registered at run time by the toggles' OnEnable, never serialized.
        [NonSerialized] private List<Toggle> m_Toggles;

        private List<Toggle> Toggles
        {
            get
            {
                m_Toggles ??= new List<Toggle>();
                m_Toggles.RemoveAll(t => t == null);
                return m_Toggles;
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle) => Toggles.Remove(toggle);

        /// <summary>
        /// Unlike Unity, which throws when the toggle is not in this group, any toggle is accepted.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in Toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() => Toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => Toggles.Where(t => t.isOn).ToList();
    }

    public class InputField : Selectable
    {
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private string m_Text = "";

        public Text textComponent
        {
            get => m_TextComponent;
            set => m_TextComponent = value;
        }

        // Setting the text also shows it in the text component, as the real field does.
        public string text
        {
            get => m_Text;
            set
            {
                m_Text = value ?? "";
                if (m_TextComponent != null)
                {
                    m_TextComponent.text = m_Text;
                }
            }
        }
    }

    /// <summary>
    /// Empty here, so nothing scrolls, unlike Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
    }
}
