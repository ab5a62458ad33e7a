// Stand-in for Unity's uGUI controls (Selectable, Button, Toggle, ToggleGroup, InputField, Dropdown; engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>
        /// Nothing in this stub invokes onClick; Unity's Button invokes it on a pointer click or a
        /// submit while interactable.
        /// </summary>
        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();

        bool m_IsOn;
        ToggleGroup m_Group;

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null)
                    m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn)
                        m_Group.NotifyToggleOn(this, true);
                }
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
                return;
            // In a group without allowSwitchOff the last toggle that is on stays on.
            if (!value && m_Group != null && m_Group.IsActive() && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this))
                return;
            m_IsOn = value;
            if (value && m_Group != null && m_Group.IsActive())
                m_Group.NotifyToggleOn(this, sendCallback);
            if (sendCallback)
                onValueChanged.Invoke(value);
        }
    }

    // Keeps at most one of its toggles on. Toggles join through Toggle.group.
    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
                toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        internal bool AnyOtherOn(Toggle toggle) => toggles.Exists(t => t != toggle && t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in toggles.ToArray())
            {
                if (t == toggle || !t.isOn)
                    continue;
                t.Set(false, sendCallback);
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = "";

        /// <summary>
        /// Never invoked in this stub; Unity's InputField invokes onEndEdit when editing ends.
        /// </summary>
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                    return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public Sprite image;

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        int m_Value;

        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; } = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            // Only the value and the event change here; Unity's Dropdown also refreshes its
            // caption text and image when the value is set.
            set
            {
                if (options.Count == 0)
                    return;
                value = Mathf.Clamp(value, 0, options.Count - 1);
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
