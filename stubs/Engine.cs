// Stand-in for the 3D engine's core (namespace UnityEngine): objects, components, transforms, the frame
// loop and coroutines. Plain: no rendering and no physics simulation. The class Engine holds the few
// calls that the example needs to play the engine's part: register scenes, run a frame, hand in a contact.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public override bool Equals(object other) => ReferenceEquals(this, other);

        public override int GetHashCode() => base.GetHashCode();

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o is not null && !o.destroyed;

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject can be copied here. For a component, the cast gives null and the
            // copy fails, unlike Unity, which copies the component's object and returns the
            // component.
            var copy = Engine.Copy(original as GameObject, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.Wake(copy);
            return copy as T;
        }

        // The object goes at the end of the frame in which t seconds of scaled time have passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is not null) Engine.destroys.Add((obj, Time.now + t));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity; only behaviours that have not
            // yet woken get Awake.
            activeSelf = value;
            Engine.Wake(this);
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        internal T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Engine.Wake(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        // Self first, then the active children, depth first.
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children.Where(c => c.gameObject.activeInHierarchy))
            {
                if (found != null) return found;
                found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        public T GetComponentInParent<T>()
        {
            var found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        /// <summary>
        /// This copy is shallow: fields pointing to objects inside the prefab, and lists or arrays,
        /// stay shared with the original. Unity instead copies serialized fields and points
        /// references within the hierarchy to the new copy.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Quaternion localRotation = Quaternion.identity;

        public Transform parent { get; private set; }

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

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        // Keeps the world position and rotation, as the engine does by default.
        public void SetParent(Transform newParent)
        {
            var (oldPosition, oldRotation) = (position, rotation);
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = oldPosition;
            rotation = oldRotation;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        // Standing on the target leaves the rotation as it is.
        public void LookAt(Transform target)
        {
            if (target.position != position) rotation = Quaternion.LookRotation(target.position - position);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public static void print(object message) => Console.WriteLine(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        internal override Component Clone()
        {
            var copy = (MonoBehaviour)base.Clone();
            copy.awoken = copy.started = false;
            return copy;
        }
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
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int frame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);

        // A yield waits at least until the next frame, and a WaitForSeconds until its scaled time has passed.
        internal bool Ready => Time.frameCount >= frame && Time.now + Engine.Epsilon >= until;

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                done = true;
            }
            frame = Time.frameCount + 1;
            // Only WaitForSeconds is waited on. A yielded Coroutine resumes the caller on the next
            // frame, unlike Unity, which waits for the inner coroutine to finish.
            until = routine.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }
    }

    /// <summary>The engine's part that the example plays: scenes, frames and contacts.</summary>
    public static class Engine
    {
        internal const double Epsilon = 1e-6;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        internal static int pendingScene = -1;
        internal static AsyncOperation pendingAsync;
        internal static int activeScene;

        /// <summary>Counts the scene loads, so that the example can tell when one has happened.</summary>
        public static int scenesLoaded { get; private set; }

        /// <summary>Every object of the loaded scene, active or not, in the order it was made.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>A fresh engine, as at the start of the program.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            scenes.Clear();
            Physics.ignored.Clear();
            Time.Reset();
            pendingScene = -1;
            pendingAsync = null;
        }

        /// <summary>Registers the next scene of the build with the code that makes its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        /// <summary>Takes an object and its children out of the scene, to be copied by Instantiate.</summary>
        public static void Prefab(GameObject prefab)
        {
            foreach (var o in Tree(prefab)) objects.Remove(o);
        }

        public static void Frame()
        {
            Time.frameCount++;
            Time.now += Time.deltaTime;
            // FixedUpdate runs exactly once per frame unless timeScale is 0. In Unity the fixed
            // step may run zero or several times a frame.
            bool fixedStep = Time.timeScale != 0;
            foreach (var b in Behaviours().ToList())
            {
                if (!Live(b) || b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            if (fixedStep) Each("FixedUpdate");
            Each("Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.Ready) c.Step();
            }
            foreach (var animator in objects.ToList().SelectMany(o => o.GetComponents<Animator>()).ToList())
            {
                if (animator && animator.enabled && animator.gameObject.activeInHierarchy) animator.Advance();
            }
            Each("LateUpdate");
            EndOfFrame();
        }

        /// <summary>A physics contact: each side's enabled collider goes to the other side's scripts,
        /// first to a's. False when either has no enabled collider or their layers ignore each other.</summary>
        public static bool Contact(GameObject a, GameObject b)
        {
            var colliderA = a.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            var colliderB = b.GetComponents<Collider>().FirstOrDefault(c => c.enabled);
            // No Rigidbody is needed for a contact here, unlike Unity, where trigger and collision
            // messages need one on at least one side.
            if (colliderA == null || colliderB == null || Physics.GetIgnoreLayerCollision(a.layer, b.layer)) return false;
            bool trigger = colliderA.isTrigger || colliderB.isTrigger;
            foreach (var (side, other) in new[] { (a, colliderB), (b, colliderA) })
            {
                foreach (var m in side.GetComponents<MonoBehaviour>())
                {
                    if (trigger) Call(m, "OnTriggerEnter", other);
                    else Call(m, "OnCollisionEnter", new Collision(other));
                }
            }
            return true;
        }

        internal static void SendMessage(GameObject target, string method)
        {
            foreach (var m in target.GetComponents<MonoBehaviour>()) Call(m, method);
        }

        static bool Live(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>());

        static void Each(string message)
        {
            foreach (var b in Behaviours().ToList())
            {
                if (Live(b) && b.started) Call(b, message);
            }
        }

        static void Call(MonoBehaviour target, string name, params object[] args)
        {
            var key = (target.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                methods[key] = method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

        // Awake for every behaviour of an active object that has not had it yet.
        internal static void Wake(GameObject go)
        {
            if (building || !go.activeInHierarchy || !objects.Contains(go)) return;
            foreach (var o in Tree(go).Where(o => o.activeInHierarchy).ToList())
            {
                foreach (var b in o.GetComponents<MonoBehaviour>().Where(b => !b.awoken))
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
        }

        internal static GameObject Copy(GameObject original, Transform parent)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var c in original.components.Where(c => c is not Transform)) copy.Attach(c.Clone());
            foreach (var child in original.transform.children) Copy(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent to the destroyed behaviours, unlike Unity.
        /// </summary>
        static void Kill(Object target)
        {
            if (target is GameObject go)
            {
                go.transform.parent?.children.Remove(go.transform);
                foreach (var o in Tree(go).ToList())
                {
                    o.destroyed = true;
                    o.components.ForEach(c => c.destroyed = true);
                    objects.Remove(o);
                }
            }
            else if (target is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
        }

        static void EndOfFrame()
        {
            foreach (var d in destroys.Where(d => Time.now + Epsilon >= d.at).ToList())
            {
                destroys.Remove(d);
                Kill(d.target);
            }
            if (pendingAsync != null)
            {
                // Progress climbs by 0.3 a frame up to 0.9 (0.3, 0.6, 0.9), and the frame after
                // that loads the scene. In Unity the pace depends on the actual loading.
                if (pendingAsync.progress < 0.9f) pendingAsync.progress = Math.Min(0.9f, pendingAsync.progress + 0.3f);
                else pendingScene = pendingAsync.scene;
            }
            if (pendingScene < 0) return;
            Load(pendingScene);
            if (pendingAsync != null) pendingAsync.isDone = true;
            pendingAsync = null;
            pendingScene = -1;
        }

        static void Load(int index)
        {
            Roots().ForEach(Kill);
            coroutines.Clear();
            destroys.Clear();
            activeScene = index;
            building = true;
            try
            {
                scenes[index].build();
            }
            finally
            {
                building = false;
            }
            scenesLoaded++;
            Roots().ForEach(Wake);
        }

        // Kill and Wake take each root's whole tree, so the roots are enough.
        static List<GameObject> Roots() => objects.Where(o => o.transform.parent == null).ToList();
    }
}
