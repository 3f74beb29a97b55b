// Stand-in for Unity's player loop (not Unity API): the live objects, the life-cycle messages found by
// name, the frame (Start, FixedUpdate and the physics step, Update, coroutines, LateUpdate,
// OnBecameVisible, end-of-frame coroutines, then Destroys and scene loads), coroutines and Destroy.
// Objects created while the engine is suspended (scene building, Instantiate) get their
// Awake/OnEnable only when it resumes; asset objects (EngineHost.BuildAssets) never get messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<GameObject> toWake = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static int suspended;
        internal static int assetMode;
        internal static int frameCount;
        static double fixedAccumulator;
        static long phase;

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            if (assetMode > 0) { go.isAsset = true; return; }
            live.Add(go);
            if (suspended > 0) toWake.Add(go);
        }

        internal static bool SendsMessages(GameObject go) => !go.isAsset && suspended == 0;

        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < live.Count; i++)
                if (!live[i].destroyed) yield return live[i];
        }

        internal static IEnumerable<T> FindAll<T>()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) yield return g;
                foreach (T t in go.GetComponents<T>()) yield return t;
            }
        }

        internal static void Suspend() => suspended++;

        internal static void Resume()
        {
            if (--suspended > 0) return;
            GameObject[] list = toWake.ToArray();
            toWake.Clear();
            foreach (GameObject go in list)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                for (int i = 0; i < go.components.Count; i++)
                    if (go.components[i] is MonoBehaviour b) Wake(b);
            }
        }

        internal static void Added(Component c)
        {
            GameObject go = c.gameObject;
            if (go.isAsset) return;
            if (suspended > 0)
            {
                if (!toWake.Contains(go)) toWake.Add(go);
                return;
            }
            if (c is MonoBehaviour b && go.activeInHierarchy) Wake(b);
        }

        // Awake once, then OnEnable when enabled, for a behaviour whose object is active in hierarchy.
        static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.onEnableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
        }

        // The object has just become active in hierarchy.
        internal static void Activate(GameObject go)
        {
            for (int i = 0; i < go.components.Count; i++)
                if (go.components[i] is MonoBehaviour b) Wake(b);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Activate(child.gameObject);
        }

        // The object has just become inactive in hierarchy: OnDisable, coroutines stop, renderers hide.
        internal static void Deactivate(GameObject go)
        {
            for (int i = 0; i < go.components.Count; i++)
            {
                if (go.components[i] is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        Send(b, "OnDisable");
                    }
                }
                else if (go.components[i] is Renderer r) r.visible = false;
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (go.destroyed || !SendsMessages(go)) return;
            bool now = go.activeInHierarchy;
            if (wasActive && !now) Deactivate(go);
            else if (!wasActive && now) Activate(go);
        }

        internal static void EnabledChanged(MonoBehaviour b)
        {
            GameObject go = b.gameObject;
            if ((object)go == null || b.destroyed || !b.awoken || !SendsMessages(go) || !go.activeInHierarchy) return;
            if (b.enabled && !b.onEnableCalled)
            {
                b.onEnableCalled = true;
                Send(b, "OnEnable");
            }
            else if (!b.enabled && b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        // ---- messages ----

        // Finds a Unity message by name (private included) on the type or its base classes, the most
        // derived first, and calls it; an exception is logged and the frame goes on.
        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            Type type = b.GetType();
            if (!messages.TryGetValue(type, out Dictionary<string, MethodInfo> byName))
                messages[type] = byName = new Dictionary<string, MethodInfo>();
            if (!byName.TryGetValue(name, out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { method = m; break; }
                byName[name] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void SendToAll(GameObject go, string name)
        {
            for (int j = 0; j < go.components.Count; j++)
                if (go.components[j] is MonoBehaviour b && b.started && b.enabled && !b.destroyed && go.activeInHierarchy)
                    Send(b, name);
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            frameCount++;
            Time.BeginFrame(dt);
            RunStarts();

            double step = Time.fixedDeltaTime;
            if (step > 0)
            {
                fixedAccumulator += Time.deltaTime;
                // Fixed steps catch up on all the time accumulated, with no upper limit, unlike
                // Unity, which caps the time one frame may hand to fixed steps by
                // Time.maximumDeltaTime; for example, a 1 s frame with a 0.02 s step runs 50
                // FixedUpdate and physics rounds here.
                while (fixedAccumulator >= step - 1e-7)
                {
                    fixedAccumulator -= step;
                    Time.inFixedStep = true;
                    ForEachActive(go => SendToAll(go, "FixedUpdate"));
                    ForEachActive(go =>
                    {
                        foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>()) rb.Step((float)step);
                    });
                    Time.inFixedStep = false;
                }
            }

            ForEachActive(go => SendToAll(go, "Update"));
            phase++;
            RunCoroutines(false);
            ForEachActive(go => SendToAll(go, "LateUpdate"));
            ForEachActive(Render);
            phase++;
            RunCoroutines(true);
            coroutines.RemoveAll(c => c.done);
            EndOfFrame();
        }

        static void ForEachActive(Action<GameObject> action)
        {
            int n = live.Count;
            for (int i = 0; i < n && i < live.Count; i++)
                if (!live[i].destroyed && live[i].activeInHierarchy) action(live[i]);
        }

        // Start before the first Update, for enabled behaviours not being destroyed; objects created
        // by a Start get theirs in the same pass.
        static void RunStarts()
        {
            for (int i = 0; i < live.Count; i++)
            {
                GameObject go = live[i];
                for (int j = 0; j < go.components.Count; j++)
                {
                    if (!(go.components[j] is MonoBehaviour b) || b.started || !b.awoken || !b.enabled || b.destroyed) continue;
                    if (go.destroyed || !go.activeInHierarchy || PendingDestroy(b)) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static bool PendingDestroy(Component c)
        {
            if (c.pendingDestroy) return true;
            for (Transform t = c.transform; t != null; t = t.parent)
                if (t.gameObject.pendingDestroy) return true;
            return false;
        }

        // Every renderer counts as on screen: its behaviours get OnBecameVisible in its first frame
        // with a non-zero scale (again after the object was deactivated). Nothing ever becomes invisible.
        static void Render(GameObject go)
        {
            Vector3 scale = go.transform.localScale;
            if (scale.x == 0f || scale.y == 0f) return;
            for (int j = 0; j < go.components.Count; j++)
            {
                if (!(go.components[j] is Renderer r) || r.visible || !r.enabled || r.destroyed) continue;
                r.visible = true;
                for (int k = 0; k < go.components.Count; k++)
                    if (go.components[k] is MonoBehaviour b && b.awoken && !b.destroyed && go.activeInHierarchy)
                        Send(b, "OnBecameVisible");
            }
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < delayedDestroys.Count; i++)
            {
                if (delayedDestroys[i].Value > Time.timeD) continue;
                Object obj = delayedDestroys[i].Key;
                delayedDestroys.RemoveAt(i--);
                obj.pendingDestroy = true;
                destroyQueue.Add(obj);
            }
            RunDestroys();
            if (SceneManager.RunPendingLoad()) RunDestroys();
        }

        static void RunDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject go = obj is Component c ? c.gameObject : obj as GameObject;
            if (go != null && go.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (t > 0)
            {
                delayedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
                return;
            }
            obj.pendingDestroy = true;
            destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivate(go);
                Transform parent = go.transform.parent;
                if (parent != null) parent.RemoveChild(go.transform);
                var tree = new List<GameObject>();
                CollectTree(go, tree);
                foreach (GameObject g in tree)
                    for (int i = 0; i < g.components.Count; i++)
                        if (g.components[i] is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    int index = live.IndexOf(g);
                    if (index >= 0) live.RemoveAt(index);
                    g.destroyed = true;
                }
            }
            else if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    StopCoroutines(b);
                    if (b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void CollectTree(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform) CollectTree(child.gameObject, tree);
        }

        // Destroys every live root object at once (those kept by DontDestroyOnLoad only when `all`).
        internal static void DestroyRoots(bool all)
        {
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed && go.transform.parent == null && (all || !go.dontDestroyOnLoad)) DestroyNow(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine)
        {
            if (b.destroyed || b.gameObject.isAsset || !b.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(b, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, b)) co.done = true;
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested to completion first.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count > 0) continue;
                    co.done = true;
                    // Coroutines waiting on this one go on at once.
                    foreach (Coroutine waiting in coroutines.ToArray())
                        if (!waiting.done && waiting.wait == co) Advance(waiting);
                    return;
                }
                object wait = top.Current;
                if (wait is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = wait;
                co.yieldFrame = frameCount;
                co.yieldPhase = phase;
                if (wait is WaitForSeconds w) co.resumeTime = Time.timeD + w.seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (Ready(co, endOfFrame)) Advance(co);
            }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            if (co.wait is WaitForEndOfFrame) return endOfFrame && co.yieldPhase < phase;
            if (endOfFrame || co.yieldFrame >= frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeD >= co.resumeTime;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // ---- reset (for tests) ----

        internal static void Reset()
        {
            suspended = 0;
            assetMode = 0;
            toWake.Clear();
            DestroyRoots(true);
            live.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            delayedDestroys.Clear();
            frameCount = 0;
            fixedAccumulator = 0;
            phase = 0;
        }
    }
}
