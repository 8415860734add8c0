// Stands in for UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GO;

        public GameObject gameObject { get { return m_GO; } }
        public Transform transform { get { return m_GO != null ? m_GO.m_Transform : null; } }
        public string tag { get { return m_GO.tag; } set { m_GO.tag = value; } }
        public bool CompareTag(string tag) { return m_GO.CompareTag(tag); }

        public T GetComponent<T>() { return m_GO.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GO.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GO.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GO.GetComponents(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GO.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GO.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return m_GO.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type type) { return m_GO.GetComponentInParent(type); }

    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                var mb = this as MonoBehaviour;
                if (mb != null && m_GO != null && !m_Destroyed) PlayerLoop.SyncBehaviour(mb);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GO != null && !m_Destroyed && m_GO.activeInHierarchy; } }
    }
}
