// Stand-in for the Unity engine: MonoBehaviour, coroutines and the frame loop that the host steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            if (c.Step()) EngineLoop.coroutines.Add(c);
            return c;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal float wait;
        internal readonly int startFrame = EngineLoop.frameCount;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Step()
        {
            if (!routine.MoveNext()) return false;
            WaitForSeconds w = routine.Current as WaitForSeconds;
            // Only WaitForSeconds waits on time; any other yielded value, a Coroutine included,
            // resumes next frame, whereas Unity waits for a yielded Coroutine to finish.
            wait = w != null ? w.seconds : 0;
            return true;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // The host's entry: one call runs one frame.
    public static class EngineLoop
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static int frameCount;

        public static void RunFrame(float unscaledStep)
        {
            frameCount++;
            Time.deltaTime = unscaledStep * Time.timeScale;

            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject root in roots.ToArray()) Collect(root, behaviours);
            foreach (MonoBehaviour b in behaviours)
            {
                if (b == null || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                // Only Start and Update are called; Awake, OnEnable and the other Unity messages
                // are never sent here.
                Call(b, "Update");
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                // Coroutines are dropped only once their owner is destroyed; Unity also stops them
                // when the owner's GameObject is deactivated.
                if (c.owner == null)
                {
                    coroutines.Remove(c);
                    continue;
                }
                if (c.startFrame == frameCount) continue;
                c.wait -= Time.deltaTime;
                if (c.wait > 0) continue;
                bool goesOn;
                try { goesOn = c.Step(); }
                catch (Exception e) { Debug.LogException(e); goesOn = false; }
                if (!goesOn) coroutines.Remove(c);
            }

            foreach (Object o in pendingDestroy.ToArray())
            {
                if (o is GameObject g)
                {
                    if (g.destroyed) continue;
                    g.transform.Attach(null);
                    roots.Remove(g);
                    g.MarkDestroyed();
                }
                else if (o is Component c)
                {
                    c.removed = true;
                    c.gameObject.components.Remove(c);
                }
            }
            pendingDestroy.Clear();
        }

        private static void Collect(GameObject g, List<MonoBehaviour> list)
        {
            if (!g.activeSelf) return;
            foreach (Component c in g.components)
            {
                if (c is MonoBehaviour b) list.Add(b);
            }
            foreach (Transform child in g.transform.children.ToArray()) Collect(child.gameObject, list);
        }

        // Start and Update are private in the scripts: called by name, as Unity does.
        private static void Call(MonoBehaviour b, string name)
        {
            (Type, string) key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
