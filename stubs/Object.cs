// Stand-in for Unity's UnityEngine.Object and GameObject: just what the game's scripts call, so they
// run outside the Unity engine. UnityHost drives the frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    ///  Base of all engine objects; a destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] private string m_name;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return (aNull || bNull) ? (aNull && bNull) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_destroyed;
        }

        /// <summary>
        ///  Destroys the object and its children at the end of the frame
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            UnityHost.s_toDestroy.Add(obj);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, false, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        ///  Copies the GameObject (of a component, its GameObject) with its children and fields,
        ///  then wakes the copy
        /// </summary>
        private static T Clone<T>(T original, Transform parent, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            Component component = original as Component;
            GameObject source = (component != null) ? component.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            UnityHost.s_wakeSuspended++;
            GameObject copy = CopyHierarchy(source, parent, map, pairs);
            UnityHost.s_wakeSuspended--;
            foreach (var pair in pairs)
            {
                UnityHost.CopyFields(pair.Key, pair.Value, map);
            }
            if (place)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            UnityHost.Wake(copy);
            return (component != null) ? (T)(Object)copy.GetComponent(component.GetType()) : (T)(Object)copy;
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.m_activeSelf = source.m_activeSelf;
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components.Where(c => !(c is Transform)))
            {
                Component added = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = added;
                pairs.Add(new KeyValuePair<Component, Component>(c, added));
            }
            foreach (Transform child in source.transform.m_children.ToList())
            {
                CopyHierarchy(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return UnityHost.LiveComponents().OfType<T>().ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return UnityHost.LiveComponents().OfType<T>().FirstOrDefault();
        }
    }

    /// <summary>
    ///  An object in the world: a transform, components and child objects
    /// </summary>
    public class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get { return m_activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string name)
        {
            this.name = name;
            transform = (Transform)Attach(new Transform());
            UnityHost.s_objects.Add(this);
            UnityHost.s_building?.Add(this);
        }

        internal Component Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            return component;
        }

        /// <summary>
        ///  Shows or hides the object; an object first shown wakes with its children
        /// </summary>
        public void SetActive(bool value)
        {
            m_activeSelf = value;
            UnityHost.Wake(this);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
            UnityHost.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return m_components.FirstOrDefault(type.IsInstanceOfType);
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }
    }
}
