/*
 * Engine stand-in (not Unity): the object model. Object compares equal to null once destroyed,
 * GameObject holds components and children through its Transform, AddComponent honours
 * [RequireComponent] and wakes the component, and Behaviour sends the lifecycle messages
 * (Awake, OnEnable, OnDisable, OnDestroy) that scripts declare.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object value) => !(value is null) && !value.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Equals compares references only, so a destroyed object is not Equals(null) here, whereas
        /// in Unity Equals treats a destroyed object as equal to null, as == does.
        /// </summary>
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Destroys at once: a GameObject takes its children and components with it.</summary>
        public static void Destroy(Object target)
        {
            // Unity puts off the destruction until the end of the frame; here OnDisable and
            // OnDestroy run, and the object leaves the scene, before Destroy returns.
            if (!target) return;
            if (target is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.children.ToArray()) Destroy(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) component.Remove();
                gameObject.transform.SetParent(null);
                Engine.objects.Remove(gameObject);
            }
            else if (target is Component component && !(component is Transform)) component.Remove();
            target.destroyed = true;
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The new instance is named after its type here; Unity leaves the name of a created
        /// instance empty.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public int layer { get; set; }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>A RectTransform among the types takes the Transform's place.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (Type type in types)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(require.type) == null) AddComponent(require.type);
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour script) Engine.behaviours.Add(script);
            if (component is Behaviour behaviour && activeInHierarchy) behaviour.Activated(true);
            return component;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)components.Find(component => component is T);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (wasActive != activeInHierarchy) Propagate(value);
        }

        private void Propagate(bool active)
        {
            foreach (Component component in components.ToArray())
                if (component is Behaviour behaviour) behaviour.Activated(active);
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Propagate(active);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return default;
            T found = GetComponent<T>();
            if (found != null) return found;
            foreach (Transform child in transform.children)
                if ((found = child.GetComponentInChildren<T>(includeInactive)) != null) return found;
            return default;
        }

        internal virtual void Remove()
        {
            gameObject.components.Remove(this);
            destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private bool enabledSelf = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (awoken && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled => enabledSelf && !destroyed && gameObject.activeInHierarchy;

        /// <summary>Wakes the component on its first activation, then enables or disables it.</summary>
        internal void Activated(bool active)
        {
            if (active && !awoken) { awoken = true; Send("Awake"); }
            if (enabledSelf && awoken) Send(active ? "OnEnable" : "OnDisable");
        }

        internal override void Remove()
        {
            if (awoken && isActiveAndEnabled) Send("OnDisable");
            if (awoken) Send("OnDestroy");
            base.Remove();
        }

        /// <summary>Calls the message method that the script or one of its bases declares, if any.</summary>
        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out MethodInfo method))
            {
                for (Type type = GetType(); method == null && type != typeof(Behaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                        BindingFlags.DeclaredOnly, Type.EmptyTypes);
                messages[(GetType(), message)] = method;
            }
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 position { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// worldPositionStays is ignored and position is a plain stored value, so moving a parent
        /// never moves its children; reparenting also sends no OnEnable or OnDisable, which Unity
        /// does when a new parent changes whether the object is active in the hierarchy.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        public void SetAsFirstSibling()
        {
            if (parent == null) return;
            parent.children.Remove(this);
            parent.children.Insert(0, this);
        }
    }

    /// <summary>A rect of sizeDelta centred on its pivot; anchors are not modelled.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Rect rect => new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y);
    }
}
