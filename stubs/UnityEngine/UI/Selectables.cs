// Stand-in for Unity's engine: UnityEngine.UI selectables (Selectable, Navigation, Button, Toggle, ToggleGroup, Slider)
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color disabledColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        static readonly List<Selectable> s_List = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] ColorBlock m_Colors = new ColorBlock { disabledColor = new Color32(200, 200, 200, 128) };
        [SerializeField] bool m_Interactable = true;

        public static List<Selectable> allSelectables { get { s_List.RemoveAll(s => s == null); return s_List; } }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
            }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }

        protected override void OnEnable() { s_List.Add(this); }
        protected override void OnDisable() { s_List.Remove(this); }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public Selectable FindSelectable(Vector3 dir)
        {
            dir = dir.normalized;
            Vector3 pos = transform.position;
            float best = float.NegativeInfinity;
            Selectable bestPick = null;
            foreach (var s in allSelectables)
            {
                if (s == this || !s.IsInteractable() || s.navigation.mode == Navigation.Mode.None) continue;
                // Offsets run from transform centre to transform centre here; Unity starts from
                // the point on this selectable's rect edge that faces dir, so close or large
                // elements can rank differently.
                Vector3 d = s.transform.position - pos;
                float dot = Vector3.Dot(dir, d);
                if (dot <= 0f) continue;
                float score = dot / d.sqrMagnitude;
                if (score > best) { best = score; bestPick = s; }
            }
            return bestPick;
        }

        Selectable Find(Selectable explicitPick, Vector3 dir, Navigation.Mode axis)
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitPick;
            if ((m_Navigation.mode & axis) != 0) return FindSelectable(transform.rotation * dir);
            return null;
        }

        public virtual Selectable FindSelectableOnLeft() { return Find(m_Navigation.selectOnLeft, Vector3.left, Navigation.Mode.Horizontal); }
        public virtual Selectable FindSelectableOnRight() { return Find(m_Navigation.selectOnRight, Vector3.right, Navigation.Mode.Horizontal); }
        public virtual Selectable FindSelectableOnUp() { return Find(m_Navigation.selectOnUp, Vector3.up, Navigation.Mode.Vertical); }
        public virtual Selectable FindSelectableOnDown() { return Find(m_Navigation.selectOnDown, Vector3.down, Navigation.Mode.Vertical); }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            try { m_OnClick.Invoke(); }
            catch (Exception e) { Messages.Report(e); }
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // Unlike Unity, this does not check whether the group itself is active and enabled, so
            // a disabled ToggleGroup still switches the other toggles off.
            if (m_Group != null && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.m_AllowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        internal bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            try { isOn = !isOn; }
            catch (Exception e) { Messages.Report(e); }
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] internal bool m_AllowSwitchOff;
        [NonSerialized] readonly List<Toggle> m_Toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
        public void NotifyToggleOn(Toggle toggle) { NotifyToggleOn(toggle, true); }

        /// <summary>
        /// Whether toggle belongs to this group is not checked here; Unity throws an
        /// ArgumentException for a toggle from outside the group.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in m_Toggles.ToArray())
                if (t != toggle)
                {
                    if (sendCallback) t.isOn = false;
                    else t.SetIsOnWithoutNotify(false);
                }
        }

        public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
    }
}
