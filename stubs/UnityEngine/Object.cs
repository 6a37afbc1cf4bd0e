// Stand-in for the Unity engine's object model (Object, Component, Behaviour, MonoBehaviour,
// GameObject): a plain scene of objects that the host builds in code, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        private static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// The first component of that type on an active object of the scene, or null.
        /// </summary>
        public static Object FindObjectOfType(Type type)
        {
            return Host.ActiveComponents().FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// The array has the requested element type, so callers may cast it to T[].
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Host.ActiveComponents().Where(type.IsInstanceOfType).ToArray();
            var result = Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return (Object[])result;
        }

        /// <summary>
        /// Clones a GameObject with its children and components. Every field is copied, and a
        /// reference to an object inside the original points at its copy.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var source = original as GameObject;
            if (source == null) throw new ArgumentException("The object to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(i => i.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
            return copy;
        }

        private static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var component in source.components.Where(i => !(i is Transform)))
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType()));
            foreach (var child in source.transform.children)
                Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (var type = source.GetType(); type != typeof(Object); type = type.BaseType)
            {
                var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (var field in type.GetFields(flags).Where(i => !i.IsNotSerialized))
                    field.SetValue(copy, Remap(field.GetValue(source), map));
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var reference = value as Object;
            if (reference != null && map.ContainsKey(reference)) return map[reference];
            var array = value as Array;
            if (array == null || !typeof(Object).IsAssignableFrom(array.GetType().GetElementType())) return value;
            var result = (Array)array.Clone();
            for (var i = 0; i < result.Length; i++) result.SetValue(Remap(result.GetValue(i), map), i);
            return result;
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            Host.ScheduleDestroy(obj, t);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public Rigidbody rigidbody { get { return owner.rigidbody; } }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : Component { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>
        /// Runs the routine to its first yield now; the rest runs in later frames. It stops when
        /// the object is deactivated or destroyed.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartRoutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopRoutines(this);
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The halo of a light, found by its type name as in Unity.
    /// </summary>
    public class Halo : Behaviour
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Host.Objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value) Host.StopRoutines(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        internal Component Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(i => i.GetType().Name == type);
        }

        /// <summary>
        /// Self included, active objects only, as in Unity 4.
        /// </summary>
        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var result = new List<T>();
            if (activeInHierarchy) Collect(this, result);
            return result.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> result) where T : Component
        {
            if (!go.activeSelf) return;
            result.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, result);
        }

        /// <summary>
        /// Calls the named method on every MonoBehaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Host.Send(behaviour, methodName, value);
        }
    }
}
