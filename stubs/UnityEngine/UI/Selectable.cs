// Stand-in for Unity UI's input controls (engine not available here): InputField text, Toggle isOn within its ToggleGroup.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        /// <summary>Gives keyboard focus in Unity (the EventSystem's selection); there is no keyboard focus here.</summary>
        public virtual void Select()
        {
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Toggle : Selectable
    {
        [SerializeField] internal bool m_IsOn = true;
        [SerializeField] ToggleGroup m_Group;

        bool Live { get { return enabled && gameObject.activeInHierarchy; } }

        /// <summary>Joining a group while on turns the group's other toggles off.</summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_Group && m_IsOn && Live)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        /// <summary>In a group, turning one on turns the others off, and the last one on cannot be turned off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (m_Group && Live && (m_IsOn || !m_Group.ActiveToggles().Any()))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        IEnumerable<Toggle> Members()
        {
            return Engine.FindAll<Toggle>(false).Where(t => t.group == this && t.enabled);
        }

        /// <summary>The enabled toggles on active objects whose group is this one and that are on.</summary>
        public IEnumerable<Toggle> ActiveToggles()
        {
            return Members().Where(t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in Members())
            {
                if (t != on)
                {
                    t.m_IsOn = false;
                }
            }
        }
    }
}
