// Stand-in for Unity's Component, Behaviour, MonoBehaviour and Transform: just what the game's scripts
// call. Positions nest under the parent; rotation is not nested.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    ///  A part of a GameObject
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }

        /// <summary>
        ///  Components of type T on this object and its active children
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            IEnumerable<GameObject> Walk(GameObject go)
            {
                return go.activeInHierarchy
                    ? new[] { go }.Concat(go.transform.m_children.SelectMany(c => Walk(c.gameObject)))
                    : Enumerable.Empty<GameObject>();
            }
            return Walk(m_gameObject).SelectMany(go => go.m_components.OfType<T>()).ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            return m_gameObject.CompareTag(tag);
        }
    }

    /// <summary>
    ///  A component that can be turned off
    /// </summary>
    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>
    ///  Base of the game's scripts; UnityHost sends them their messages by name
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken;
        [NonSerialized] internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.m_done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine routine in UnityHost.s_coroutines.Where(c => c.m_owner == this))
            {
                routine.m_done = true;
            }
        }
    }

    /// <summary>
    ///  Position, rotation and place in the hierarchy
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] private Transform m_parent;
        [NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return (m_parent == null) ? localPosition : m_parent.position + localPosition; }
            set { localPosition = (m_parent == null) ? value : value - m_parent.position; }
        }

        /// <summary>
        ///  The parent; setting it keeps the world position
        /// </summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                position = world;
            }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public int GetSiblingIndex()
        {
            return m_parent.m_children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            m_parent.m_children.Remove(this);
            m_parent.m_children.Insert(index, this);
        }
    }
}
