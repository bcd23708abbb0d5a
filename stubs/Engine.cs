// Stand-in for the Unity engine's player loop (Unity is a host and is not rebuilt here). The host
// (the start, or a test) builds a scene from GameObjects and runs it with Engine.Frame or Engine.Run:
// OnEnable and Start, then FixedUpdate, movement and triggers, Update, coroutines and Invoke,
// and the delayed destroys, in Unity's order. Scripts' methods are found by name, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Later
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double at;
            internal float repeat;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Later> invokes = new List<Later>();
        static readonly List<(GameObject target, double at)> doomed = new List<(GameObject, double)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static double now;
        static int frame;

        /// <summary>Starts afresh: no scene, time at 0, no prefs, no keys.</summary>
        public static void Reset()
        {
            Unload(o => true);
            routines.Clear();
            invokes.Clear();
            doomed.Clear();
            touching.Clear();
            now = frame = 0;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            Input.released.Clear();
        }

        /// <summary>Runs frames of 1/50 s for that many seconds.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 50); i++)
                Frame(0.02f);
        }

        public static void Frame(float seconds)
        {
            frame++;
            // Unlike Unity, which calls Awake and OnEnable as soon as an object becomes active,
            // this stub never sends Awake and sends OnEnable only at the start of the next frame.
            foreach (MonoBehaviour script in Scripts().Where(s => !s.awake))
            {
                script.awake = true;
                Send(script, "OnEnable");
            }
            foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            if (Time.deltaTime > 0)
            {
                // FixedUpdate runs exactly once per frame with that frame's deltaTime. Unity
                // instead runs it on a fixed timestep, zero or several times a frame.
                Pass("FixedUpdate");
                foreach (Component moving in Live<Component>().Where(c => !(c is Behaviour b) || b.enabled))
                    moving.Step(Time.deltaTime);
                Touch();
            }
            Pass("Update");
            foreach (Coroutine routine in routines.ToArray())
                if (routine.owner.destroyed)
                    routines.Remove(routine);
                else if (routines.Contains(routine) && frame >= routine.frame && now >= routine.wake)
                    Advance(routine);
            foreach (Later later in invokes.ToArray())
                if (later.owner.destroyed)
                    invokes.Remove(later);
                else if (invokes.Contains(later) && now >= later.at)
                {
                    if (later.repeat > 0)
                        later.at += later.repeat;
                    else
                        invokes.Remove(later);
                    Send(later.owner, later.method);
                }
            foreach (var due in doomed.Where(d => now >= d.at).ToArray())
            {
                doomed.Remove(due);
                Kill(due.target);
            }
            Input.released.Clear();
        }

        /// <summary>Calls the named method on every script of the object, as SendMessage and the
        /// physics messages do; false when none has it.</summary>
        public static bool Send(GameObject target, string method, params object[] args)
        {
            bool found = false;
            foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToArray())
                found |= Send(script, method, args);
            return found;
        }

        static bool Send(MonoBehaviour script, string method, params object[] args)
        {
            MethodInfo info = Method(script.GetType(), method, args.Length);
            Call(script, info, args);
            return info != null;
        }

        internal static MethodInfo Method(Type type, string name, int count)
        {
            if (!methods.TryGetValue((type, name, count), out MethodInfo info))
                methods[(type, name, count)] = info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            return info;
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        internal static object Call(object target, MethodInfo info, object[] args)
        {
            try
            {
                return info?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                return null;
            }
        }

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        static IEnumerable<MonoBehaviour> Scripts() => Live<MonoBehaviour>().Where(s => s.enabled);

        // A script disabled, deactivated or destroyed earlier in the pass is skipped.
        static void Pass(string method)
        {
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
                if (script.started && script.enabled && !script.destroyed && script.gameObject.activeInHierarchy)
                    Send(script, method);
        }

        internal static void Enable(Transform top)
        {
            if (!top.gameObject.activeSelf)
                return;
            foreach (MonoBehaviour script in top.gameObject.components.OfType<MonoBehaviour>().ToArray())
                if (script.awake && script.enabled)
                    Send(script, "OnEnable");
            foreach (Transform child in top.children.ToArray())
                Enable(child);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator body, string name = null)
        {
            Coroutine routine = new Coroutine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Advance(routine);
            return routine;
        }

        static void Advance(Coroutine routine)
        {
            bool more;
            try
            {
                more = routine.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message);
                more = false;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame + 1;
            routine.wake = routine.body.Current is WaitForSeconds wait ? now + wait.seconds : 0;
        }

        // The game object itself, or the one a component is on.
        internal static GameObject Holder(Object target) => (target as GameObject) ?? ((Component)target).gameObject;

        internal static void Destroy(Object target, float t) => doomed.Add((Holder(target), now + t));

        /// <summary>
        /// Kill sends neither OnDisable nor OnDestroy, both of which Unity sends to a destroyed
        /// object's scripts.
        /// </summary>
        internal static void Kill(GameObject target)
        {
            foreach (Transform child in target.transform.children.ToArray())
                Kill(child.gameObject);
            target.transform.Attach(null);
            target.destroyed = true;
            target.components.ForEach(c => c.destroyed = true);
            objects.Remove(target);
        }

        // Destroys the scene's roots that match, as a scene unloads.
        internal static void Unload(Predicate<GameObject> which)
        {
            foreach (GameObject old in objects.ToArray())
                if (old.transform.parent == null && !old.destroyed && which(old))
                    Kill(old);
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            foreach (Component part in original.components.Where(c => !(c is Transform)))
            {
                Component made = part.Copy();
                made.gameObject = copy;
                if (made is MonoBehaviour script)
                    script.awake = script.started = false;
                copy.components.Add(made);
            }
            copy.transform.Attach(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform);
            return copy;
        }

        // Every pair of enabled colliders on active objects of different roots that overlap, each a
        // sphere, sends OnTriggerEnter, then OnTriggerStay each step, then OnTriggerExit to both.
        static void Touch()
        {
            // Unity needs a Rigidbody on one side and a trigger collider before it sends trigger
            // messages; here any two enabled colliders send them.
            Collider[] all = Live<Collider>().Where(c => c.enabled).ToArray();
            var overlapping = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].transform.root != all[j].transform.root
                        && Vector3.Distance(all[i].transform.position, all[j].transform.position) <= all[i].size + all[j].size)
                        overlapping.Add((all[i], all[j]));
            foreach (var pair in overlapping)
                Trigger(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !overlapping.Contains(p) && all.Contains(p.Item1) && all.Contains(p.Item2)))
                Trigger(pair, "OnTriggerExit");
            touching = overlapping;
        }

        static void Trigger((Collider a, Collider b) pair, string message)
        {
            Send(pair.a.gameObject, message, pair.b);
            Send(pair.b.gameObject, message, pair.a);
        }
    }
}
