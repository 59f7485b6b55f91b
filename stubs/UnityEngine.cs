// Stand-in for the Unity engine (UnityEngine): objects and components with Unity's null rules,
// Awake/Start/Update/LateUpdate/OnDestroy messages, Instantiate, the frame loop with its time,
// coroutines and scene loading. Host is this stand-in's own: the host program registers scene
// builders with it, loads a scene and steps frames. No rendering, physics engine or device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Host
    {
        public static float step = 0.05f;
        public static bool quit;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<DG.Tweening.Tweener> tweens = new List<DG.Tweening.Tweener>();

        /// <summary>The loaded scene's objects, in the order they were made.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToList();

        /// <summary>Unloads the scene at once and builds the named one.</summary>
        public static void LoadScene(string name)
        {
            foreach (var g in objects.Where(g => g.transform.parent is null).ToList()) g.DestroyNow();
            destroyQueue.Clear(); coroutines.Clear(); tweens.Clear(); pendingScene = null;
            scenes[name]();
        }

        /// <summary>Runs frames for that much unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (float t = step / 2; t < seconds; t += step) Frame();
        }

        /// <summary>
        /// One frame: Start for the new, Update, the UniRx timers (real time), tweens and coroutines
        /// (scaled time), LateUpdate, then the destroys and a scene load that the frame asked for.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += step;
            var running = coroutines.ToList();
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in live.Where(b => b.Live && !b.started)) { b.started = true; b.Send("Start"); }
            foreach (var b in live.Where(b => b.Live && b.started)) b.Send("Update");
            Guard(() => UniRx.Observable.scheduler.AdvanceBy(TimeSpan.FromSeconds(step)));
            foreach (var t in tweens.ToList()) Guard(() => t.Step(Time.deltaTime));
            foreach (var c in running) Guard(() => c.Step());
            foreach (var b in live.Where(b => b.Live && b.started)) b.Send("LateUpdate");
            while (destroyQueue.Count > 0) { var o = destroyQueue[0]; destroyQueue.RemoveAt(0); o.DestroyNow(); }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        internal static void Guard(Action action)
        {
            try { action(); } catch (Exception e) { Debug.LogError(e); }
        }
    }

    public class Object
    {
        internal bool destroyed;
        private string objectName;
        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        /// <summary>
        /// Gives the name alone, while Unity's ToString adds the type in parentheses, such as
        /// "Player (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        internal virtual void DestroyNow() => destroyed = true;

        public static void Destroy(Object obj)
        {
            if (obj) Host.destroyQueue.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, null);
        /// <summary>
        /// The rotation argument is ignored here, while Unity gives the clone that rotation; only
        /// the position is applied.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, null, position);

        static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component)) CopyFields(pair.Key, pair.Value, map);
            root.transform.Reparent(parent);
            if (position.HasValue) root.transform.position = position.Value;
            if (root.activeInHierarchy) root.Awaken();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType()) { active = source.active, tag = source.tag };
            copy.transform.Reparent(parent);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Where(c => !(c is Transform))) map[c] = copy.Attach(c.GetType());
            foreach (var child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>The fields Unity or Odin would serialize.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && (f.IsDefined(typeof(SerializeField)) ||
                        f.IsDefined(typeof(Sirenix.Serialization.OdinSerializeAttribute)) || f.IsPublic && !f.IsNotSerialized))
                        yield return f;
        }

        /// <summary>Copies the serialized fields; references into the copy are retargeted.</summary>
        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map));
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case UnityEvent e: return e.Retargeted(map);
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IDictionary d:
                    var dictionary = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in d) dictionary[Copy(entry.Key, map)] = Copy(entry.Value, map);
                    return dictionary;
                case IList l:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in l) list.Add(Copy(item, map));
                    return list;
            }
            var type = value.GetType();
            if (type.IsValueType || (type.Attributes & TypeAttributes.Serializable) == 0) return value;
            var result = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, result, map);
            return result;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>A Transform type among the components (RectTransform for UI) replaces the plain Transform.</summary>
        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = (Transform)Attach(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            Host.objects.Add(this);
            foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// No OnEnable or OnDisable is sent on activation or deactivation here, unlike Unity;
        /// becoming active only brings Awake to components not yet awoken.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
            if (activeInHierarchy) Awaken();
        }

        internal void Awaken()
        {
            foreach (var c in components.ToList().Where(c => !c.awoken))
            {
                if (!activeInHierarchy) return;
                c.awoken = true;
                (c as MonoBehaviour)?.Send("Awake");
            }
            foreach (var child in transform.children.ToList().Where(c => c.gameObject.activeInHierarchy)) child.gameObject.Awaken();
        }

        internal Component Attach(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            // As in Unity, serialized arrays, lists and events of a new component are empty, not null.
            foreach (var f in SerializedFields(type).Where(f => f.GetValue(c) == null))
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType) || typeof(UnityEvent).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = Attach(type);
            if (activeInHierarchy) Awaken();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return Enumerable.Empty<GameObject>();
            return new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Tree(includeInactive)));
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (var child in transform.children.ToList()) child.gameObject.DestroyNow();
            foreach (var c in components.ToList()) c.DestroyNow();
            destroyed = true;
            transform.parent?.children.Remove(transform);
            Host.objects.Remove(this);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.Tree(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched too, unlike Unity's
            // GetComponentInParent<T>(), which skips components on inactive GameObjects.
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.go.components.OfType<T>()) return c;
            return default;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (awoken) (this as MonoBehaviour)?.Send("OnDestroy");
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here: setting it sends no OnEnable or OnDisable as Unity's enabled
        /// property does; it only gates Start, Update and LateUpdate through Live.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool started;
        internal bool Live => !destroyed && awoken && enabled && go.activeInHierarchy;

        /// <summary>Calls a message method by name, private ones and those of base classes included.</summary>
        internal void Send(string message)
        {
            if (!messages.TryGetValue((GetType(), message), out var method))
            {
                for (var t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(GetType(), message)] = method;
            }
            // The return value is dropped, so a Start or other message written as an IEnumerator
            // runs none of its body here, while Unity runs such a Start as a coroutine.
            if (method != null) Host.Guard(() => method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        float resumeAt;

        /// <summary>Runs to the next yield; WaitForSeconds waits in scaled time, anything else a frame.</summary>
        internal void Step()
        {
            bool alive = owner && owner.gameObject.activeInHierarchy;
            if (alive && Time.time < resumeAt) return;
            if (!alive || !routine.MoveNext()) { Host.coroutines.Remove(this); return; }
            // Yielding a Coroutine, an IEnumerator or null alike waits a single frame here; Unity
            // waits until a yielded coroutine finishes.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class ScriptableObject : Object
    {
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        /// <summary>
        /// Internal here, so game code cannot read Time.time, which Unity exposes publicly.
        /// </summary>
        internal static float time;
    }

    public static class Application
    {
        static string dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "persistent");

        /// <summary>Settable by the host (tests use a temporary folder).</summary>
        public static string persistentDataPath
        {
            get { System.IO.Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        /// <summary>
        /// Only raises Host.quit for the host to read, and nothing here stops the frame loop, while
        /// Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }
}
