// Stand-in for the Unity engine: Object, GameObject, Component, Transform and MonoBehaviour, and the
// inspector attributes that the scripts carry.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// As in Unity, a destroyed object is false and equals null.
        /// </summary>
        public static implicit operator bool(Object obj) => !(obj is null) && !obj.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// The object and its children are removed at the end of the step, after their OnDisable.
        /// </summary>
        public static void Destroy(Object obj) => PlayerLoop.pendingDestroy.Add((GameObject)obj);

        /// <summary>
        /// Clones the object's tree with its components; references inside the tree point at the
        /// clones. The clone wakes at once.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var clones = new Dictionary<Object, Object>();
            GameObject copy = original.CloneTree(null, clones);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (MonoBehaviour script in clones.Values.OfType<MonoBehaviour>())
                script.Remap(clones);
            if (copy.live)
                PlayerLoop.Activate(copy, true);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal GameObject root => transform.parent == null ? this : transform.parent.gameObject.root;
        /// <summary>
        /// Active and in the scene: a prefab's tree is outside it and never runs.
        /// </summary>
        internal bool live => activeInHierarchy && !root.isPrefab && !destroyed;

        /// <summary>
        /// Runs OnEnable or OnDisable of the scripts below when the object's activeInHierarchy changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = live;
            activeSelf = value;
            if (was != live)
                PlayerLoop.Activate(this, live);
        }

        /// <summary>
        /// A script added to an active object in the scene runs its Awake, then OnEnable.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour script && live)
                script.Enable();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> clones)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            clones[this] = copy;
            clones[transform] = copy.transform;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                clones[component] = clone;
            }
            foreach (Transform child in transform)
                child.gameObject.CloneTree(copy.transform, clones);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// The first T on this object or on one of its parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    /// <summary>
    /// Position and rotation are world values through the parents; scale is not modelled.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        /// <summary>
        /// Keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform value)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = pos;
            rotation = rot;
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Turns in local space, in degrees.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);

        /// <summary>
        /// The children, as a copy so that the loop may change them.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, enabledCalled, started;

        /// <summary>
        /// Calls the script's method of that name, private or public, if it has one, as Unity does.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (!enabledCalled)
            {
                enabledCalled = true;
                Send("OnEnable");
            }
        }

        internal void Disable()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Send("OnDisable");
            }
        }

        /// <summary>
        /// A clone gets the public fields, as Unity copies the serialized ones, and nothing else.
        /// </summary>
        internal override Component Clone()
        {
            var clone = (MonoBehaviour)Activator.CreateInstance(GetType());
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                field.SetValue(clone, field.GetValue(this) is Array array ? array.Clone() : field.GetValue(this));
            return clone;
        }

        internal void Remap(Dictionary<Object, Object> clones)
        {
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.GetValue(this) is Object value && clones.TryGetValue(value, out Object clone))
                    field.SetValue(this, clone);
                else if (field.GetValue(this) is Object[] array)
                    for (int i = 0; i < array.Length; i++)
                        if (array[i] is Object item && clones.TryGetValue(item, out Object itemClone))
                            array[i] = itemClone;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinAttribute : Attribute
    {
        public readonly float min;
        public MinAttribute(float min) { this.min = min; }
    }
}
