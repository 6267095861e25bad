// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an == bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && !this;
        public override int GetHashCode() => base.GetHashCode();

        // Destroyed at the end of the frame.
        public static void Destroy(Object o)
        {
            if (o) Engine.toDestroy.Add(o);
        }

        // Copies a whole object hierarchy with its components into the scene.
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            // Only a GameObject can be passed here: a component original fails this cast, while
            // Unity would clone its object and return the copied component.
            GameObject copy = ((GameObject)(Object)original).CloneInto(null, map);
            foreach (Object o in map.Values)
            {
                if (!(o is MonoBehaviour)) continue;
                foreach (FieldInfo f in o.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // Only fields that hold an Object directly are remapped to the copies;
                    // references inside lists or arrays still point into the original, which
                    // Unity's Instantiate would remap.
                    if (f.GetValue(o) is Object target && map.TryGetValue(target, out Object mapped)) f.SetValue(o, mapped);
                }
            }
            foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>()) Engine.Awaken(b);
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            if (value) Engine.AwakenAll();
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!components.Any(c => r.type.IsInstanceOfType(c))) AddComponent(r.type);
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                b.FillSerializedFields();
                Engine.behaviours.Add(b);
                if (!Engine.building) Engine.Awaken(b);
            }
            return c;
        }

        /// <summary>
        /// Matches the whole name only; Unity's Find also accepts a path such as UI/EnergyBar.
        /// </summary>
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(o => !o.destroyed && o.name == name && o.activeInHierarchy);

        internal GameObject CloneInto(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { active = active, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component cc = c.Copy();
                cc.gameObject = copy;
                copy.components.Add(cc);
                if (cc is MonoBehaviour b) { b.Renew(); Engine.behaviours.Add(b); }
                map[c] = cc;
            }
            foreach (Transform child in transform.children) child.gameObject.CloneInto(copy.transform, map);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        /// <summary>
        /// MemberwiseClone is shallow, so a copy shares its lists and arrays with the original;
        /// Unity gives each copy its own.
        /// </summary>
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal int order = Engine.nextOrder++;

        internal void Renew()
        {
            awoken = started = destroyed = false;
            order = Engine.nextOrder++;
        }

        // Serialized fields are never null in the engine: lists, arrays, strings and events start empty.
        internal void FillSerializedFields()
        {
            // Only strings, arrays, List<T> and UnityEvent are created; Unity also creates other
            // serializable classes held in serialized fields.
            foreach (FieldInfo f in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(this) != null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(this, "");
                else if (t.IsArray) f.SetValue(this, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t == typeof(Events.UnityEvent))
                    f.SetValue(this, Activator.CreateInstance(t));
            }
        }

        // Runs to the first yield now, then a step each frame after Update.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine, frame = Engine.frame };
            if (routine.MoveNext()) Engine.coroutines.Add(co);
            return co;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null));

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (co.owner == this) co.stopped = true;
            }
            Engine.coroutines.RemoveAll(co => co.owner == this);
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool stopped;
        internal int frame;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
