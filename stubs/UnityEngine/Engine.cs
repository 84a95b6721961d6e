// Stand-in only (no Unity counterpart): the player loop that Unity runs, driven by the host.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<Task> held = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly LoopScheduler scheduler = new LoopScheduler();
        static bool loading;
        static int loopThread = -1;

        static int loadStart;

        /// <summary>Objects made until EndLoad get no messages, as a scene's objects before it has loaded.</summary>
        public static void BeginLoad()
        {
            loading = true;
            loadStart = objects.Count;
        }

        /// <summary>Awake for every active object made since BeginLoad, parents before children.</summary>
        public static void EndLoad()
        {
            loading = false;
            var made = objects.Skip(loadStart).ToList();
            RunOnLoop(() =>
            {
                foreach (var go in made.Where(g => !made.Contains(g.transform.parent?.gameObject)))
                    Awaken(go);
            });
        }

        /// <summary>Makes an object a prefab asset: kept out of the scene; its clones are live.</summary>
        public static void MarkPrefab(GameObject go) { go.prefab = true; }

        /// <summary>What Unity does when the player quits: OnApplicationQuit, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            RunOnLoop(() =>
            {
                foreach (var b in Behaviours())
                    if (b.gameObject.activeInHierarchy)
                        Call(b, "OnApplicationQuit", null);
            });
            PlayerPrefs.SaveIfLoaded();
        }

        /// <summary>Thread-safe: runs the action on the loop at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); }

        /// <summary>Runs the step at the start of each frame until it returns true or throws (tweens).</summary>
        internal static void EachFrame(Func<bool> step) { Post(() => { if (!step()) EachFrame(step); }); }

        /// <summary>A tween's frames (DOTween, GoKitLite): once its delay has passed it begins, then plays the seconds
        /// since its delay each frame, until play answers true or its target is gone.</summary>
        internal static void Tween(Func<bool> gone, Func<float> delay, Action begin, Func<float, bool> play)
        {
            float elapsed = 0;
            bool started = false;
            EachFrame(() =>
            {
                if (gone())
                    return true;
                elapsed += Time.deltaTime;
                if (elapsed < delay())
                    return false;
                if (!started)
                {
                    started = true;
                    begin();
                }
                return play(elapsed - delay());
            });
        }

        /// <summary>Real outside work (a web request): the next frame waits for it (up to 30 s), so simulated time does not race it.</summary>
        public static void Hold(Task work)
        {
            lock (held)
                held.Add(work);
        }

        /// <summary>Frames until the given simulated seconds have passed.</summary>
        public static void RunFor(float seconds)
        {
            double end = (double)Time.time + seconds - 1e-4;
            while (Time.time < end)
                Frame();
        }

        /// <summary>One frame: time steps, posted actions, Start, FixedUpdate, Update, coroutines, Destroy.</summary>
        public static void Frame()
        {
            WaitForHeldWork();
            Time.frameCount++;
            // Every frame lasts exactly Step, which is 1/30 s; Unity's deltaTime follows real
            // frame time.
            Time.deltaTime = Step;
            Time.time = (float)(Time.frameCount * (double)Step);
            RunOnLoop(FrameBody);
            Input.EndFrame();
        }

        /// <summary>Runs the action now as loop work: on the loop's TaskScheduler, exceptions printed like Unity's console.</summary>
        public static void RunOnLoop(Action body)
        {
            loopThread = Environment.CurrentManagedThreadId;
            var task = new Task(() => Guard(body));
            task.RunSynchronously(scheduler);
        }

        static void WaitForHeldWork()
        {
            Task[] pending;
            lock (held)
            {
                held.RemoveAll(t => t.IsCompleted);
                pending = held.ToArray();
            }
            if (pending.Length > 0)
                Task.WaitAll(pending.Select(t => t.ContinueWith(_ => { }, TaskScheduler.Default)).ToArray(), TimeSpan.FromSeconds(30));
        }

        static void FrameBody()
        {
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var action); n--)
                Guard(action);
            var behaviours = Behaviours();
            foreach (var b in behaviours)
                if (!b.started && b.isActiveAndEnabled && !b.destroyed)
                {
                    b.started = true;
                    if (Call(b, "Start", null) is System.Collections.IEnumerator routine)
                        b.StartCoroutine(routine);
                }
            // FixedUpdate runs once per frame here; Unity runs it zero or more times per frame at
            // its own fixed timestep.
            Each(behaviours, "FixedUpdate");
            // No LateUpdate follows, unlike Unity, which sends it after Update.
            Each(behaviours, "Update");
            foreach (var b in behaviours)
                foreach (var c in b.coroutines.ToArray())
                    c.Resume();
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time + 1e-4f).ToArray())
            {
                destroyQueue.Remove(d);
                if (d.Key)
                    DestroyNow(d.Key);
            }
        }

        static List<MonoBehaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(g => g.ComponentList.OfType<MonoBehaviour>()).ToList();
        }

        static void Each(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var b in behaviours)
                if (b.started && b.isActiveAndEnabled && !b.destroyed)
                    Call(b, message, null);
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static object Call(MonoBehaviour b, string message, object arg)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = MonoBehaviour.FindMethod(b.GetType(), message);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>The scene's root objects (not prefabs), active or not, in creation order.</summary>
        public static GameObject[] RootObjects()
        {
            return objects.Where(g => !g.destroyed && !g.prefab && g.transform.parent == null).ToArray();
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> AllObjects() { return objects.ToArray().Where(g => !g.destroyed); }

        internal static void ComponentAdded(Component c)
        {
            if (!loading && c is MonoBehaviour b && c.gameObject.activeInHierarchy)
                Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (!loading && go.activeInHierarchy)
                Activate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (var b in go.ComponentList.OfType<MonoBehaviour>().ToArray())
                if (!b.destroyed && go.activeInHierarchy)
                    Wake(b);
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            // Unity also sends OnDisable on deactivation; this stub only stops coroutines.
            foreach (var b in go.ComponentList.OfType<MonoBehaviour>().ToArray())
                b.StopAllCoroutines();
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf)
                    Deactivate(child.gameObject);
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            if (loading || go.destroyed || wasActive == go.activeInHierarchy)
                return;
            if (wasActive)
                Deactivate(go);
            else
                Activate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (loading || !(b is MonoBehaviour m) || !b.gameObject.activeInHierarchy)
                return;
            if (b.enabledSelf)
                Wake(m);
        }

        internal static void QueueDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                    Deactivate(go);
                go.transform.SetParentRaw(null);
                Tear(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    // Unity sends OnDisable before OnDestroy when it destroys an enabled
                    // behaviour; here only OnDestroy is sent.
                    if (b.awoken)
                        Call(b, "OnDestroy", null);
                }
                c.gameObject.RemoveComponent(c);
                c.destroyed = true;
            }
            else if (!(obj is Component))
                obj.destroyed = true;
        }

        static void Tear(GameObject go)
        {
            foreach (var b in go.ComponentList.OfType<MonoBehaviour>().ToArray())
                if (b.awoken)
                    Call(b, "OnDestroy", null);
            foreach (Transform child in go.transform)
                Tear(child.gameObject);
            foreach (var c in go.ComponentList)
                c.destroyed = true;
            go.destroyed = true;
            objects.Remove(go);
        }

        sealed class LoopScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task) { Post(() => TryExecuteTask(task)); }
            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return Environment.CurrentManagedThreadId == loopThread && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
            public override int MaximumConcurrencyLevel { get { return 1; } }
        }
    }
}
