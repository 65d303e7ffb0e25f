// Stand-in for Unity's Object (null rules, Destroy, DontDestroyOnLoad, FindObjectsOfType, Instantiate with reference remapping), Component, Behaviour, MonoBehaviour (coroutines), ScriptableObject and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj)
        {
            if (obj) Engine.Doom(obj);
        }

        /// <summary>
        /// This stub marks the root as kept even when the target is a child, unlike Unity, which
        /// only applies this to root objects and logs a warning for a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var found = new List<T>();
            foreach (var g in Engine.objects)
            {
                if (g.destroyed || g.asset || !(includeInactive || g.activeInHierarchy)) continue;
                foreach (var c in g.components) if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, true, position, rotation);

        static T Clone<T>(T original, Transform parent, bool stays, Vector3? position, Quaternion rotation) where T : Object
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (!src) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject copy;
            Engine.building++;
            try
            {
                copy = CopyTree(src, map, pairs);
                foreach (var (s, d) in pairs) CopyFields(s, d, map);
                copy.name = src.name + "(Clone)";
                var t = copy.transform;
                if (position is Vector3 p)
                {
                    t.localPosition = p;
                    t.localRotation = rotation;
                    t.SetParent(parent, true);
                }
                else if (parent != null && !stays)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.localPosition = src.transform.position;
                    t.localRotation = src.transform.rotation;
                    t.SetParent(parent, true);
                }
            }
            finally
            {
                Engine.building--;
            }
            foreach (var g in copy.Subtree()) Engine.WakeObject(g);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name) { self = s.self, layer = s.layer, tag = s.tag };
            map[s] = d;
            map[s.transform] = d.transform;
            d.transform.localPosition = s.transform.localPosition;
            d.transform.localRotation = s.transform.localRotation;
            d.transform.localScale = s.transform.localScale;
            foreach (var c in s.components)
            {
                if (c is Transform || c.destroyed) continue;
                var n = d.AddComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).enabledSelf = b.enabledSelf;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var ch in s.transform.children)
            {
                var cd = CopyTree(ch.gameObject, map, pairs).transform;
                cd.parentT = d.transform;
                d.transform.children.Add(cd);
            }
            return d;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldsOf = new();

        // Copies every instance field of the script's own classes (not [NonSerialized] ones); references into the copied hierarchy point at the copies.
        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (!fieldsOf.TryGetValue(s.GetType(), out var fields))
            {
                fields = fieldsOf[s.GetType()] = new List<FieldInfo>();
                // Unity clones only serialized fields, which are public ones or those marked
                // [SerializeField]. This stub also copies private fields that carry no attribute.
                for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false)) fields.Add(f);
                    }
                }
            }
            foreach (var f in fields) f.SetValue(d, Remap(f.GetValue(s), map));
            if (d is Renderer r) r.mats = Array.ConvertAll(r.mats, m => m ? new Material(m) : m);
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out var n) ? n : o;
                case UnityEventBase e:
                    return e.Copy(x => Remap(x, map));
                case Array a when typeof(Object).IsAssignableFrom(a.GetType().GetElementType()):
                    var na = (Array)a.Clone();
                    for (int i = 0; i < na.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)
                                  && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(Remap(x, map));
                    return nl;
                default:
                    return v;
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        /// <summary>
        /// enabled has no setter in this stub, unlike Unity, where assigning it turns the component
        /// on or off.
        /// </summary>
        public bool enabled => enabledSelf;

        public bool isActiveAndEnabled => enabledSelf && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (destroyed || gameObject.asset || !gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + (destroyed ? "" : name) + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new();
        internal object wait;
        internal double until;
        internal int last;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool done;
        public bool isDone => done;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored in this stub, unlike Unity, which adds the named component when the
        /// script is added to a GameObject.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }
}
