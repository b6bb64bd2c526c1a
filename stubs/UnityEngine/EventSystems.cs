// Stand-in for Unity's engine: UnityEngine.EventSystems (EventSystem, UIBehaviour, axis event data)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public enum MoveDirection { Left = 0, Up = 1, Right = 2, Down = 3, None = 4 }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData { }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) { moveDir = MoveDirection.None; }
        public MoveDirection moveDir { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [NonSerialized] GameObject m_CurrentSelected;

        public static EventSystem current
        {
            get { s_Systems.RemoveAll(s => s == null); return s_Systems.Count > 0 ? s_Systems[0] : null; }
        }

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected ? m_CurrentSelected : null; } }

        /// <summary>
        /// Only stores the object; no deselect or select events reach the old or new selection,
        /// unlike Unity.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { m_CurrentSelected = selected; }

        protected override void OnEnable() { s_Systems.Add(this); }
        protected override void OnDisable() { s_Systems.Remove(this); }

        internal static void ResetAll() { s_Systems.Clear(); }
    }
}
