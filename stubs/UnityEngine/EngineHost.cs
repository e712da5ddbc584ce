// Stand-in for Unity's player loop: the host API that steps frames, loads registered scenes and resources, and keeps the object registries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Where Debug.Log, print and the Java side write their lines.</summary>
        public static Action<string> Log = Console.WriteLine;

        /// <summary>Backs Input.mousePosition.</summary>
        public static Vector3 MousePosition { get; set; }

        internal struct PendingInvoke { public MonoBehaviour target; public string method; public double due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<(Object obj, double due)> delayedDestroys = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<Action> posted = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;
        internal static string activeScene = "";

        /// <summary>While above 0 (a scene being built), activation waits; the objects wake when the build ends.</summary>
        internal static int suspend;

        enum Phase { Idle, BeforeFrame, InFrame, EndOfFrame }   // Idle: between frames; BeforeFrame: step (1)
        static Phase _phase = Phase.Idle;

        // ---- host API ----------------------------------------------------------------------
        /// <summary>Destroys everything and forgets all state; sets the data folder (created) for PlayerPrefs and ES3.</summary>
        public static void Reset(string dataPath = null)
        {
            suspend = 0;
            _phase = Phase.Idle;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go._transform._parent == null) DestroyTree(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            delayedDestroys.Clear();
            asyncLoads.Clear();
            resources.Clear();
            posted.Clear();
            scenes.Clear();
            pendingScene = null;
            activeScene = "";
            Time.Reset();
            Application.targetFrameRate = -1;
            Screen.Reset();
            MousePosition = Vector3.zero;
            Application.SetDataPath(dataPath);
            PlayerPrefs.DropCache();
            ES3.DropCache();
            DG.Tweening.TweenRunner.Clear();
        }

        /// <summary>build() creates the scene's root objects; they wake (Awake/OnEnable) once it returns.</summary>
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static void RegisterResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Loads a registered scene now.</summary>
        public static void LoadScene(string name) => DoLoad(name);

        public static void Post(Action action) => posted.Add(action);

        /// <summary>Steps frames until <paramref name="seconds"/> of unscaled time have passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.ut + seconds;
            while (Time.ut + 1e-6 < end) Step();
        }

        /// <summary>Sends a message to every behaviour on an active object.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var b in behaviours.ToArray())
                if (b is MonoBehaviour mb && !mb.destroyed && mb._go.activeInHierarchy) Messages.Send(mb, message, arg, arg != null);
        }

        /// <summary>One frame.</summary>
        public static void Step()
        {
            // Frames here do not follow the clock. Step (2) always adds exactly 1/targetFrameRate
            // seconds, or 1/30 when no rate is set. Unity measures the real time that has passed
            // and treats targetFrameRate only as a request.
            _phase = Phase.BeforeFrame;
            // (1) posted actions
            var actions = posted.ToArray();
            posted.Clear();
            foreach (var a in actions) Guard(a);

            // (2) time
            Time.Advance(1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30));
            _phase = Phase.InFrame;

            // (3) Start, (4) Update
            foreach (var b in behaviours.ToArray())
                if (b.running && !b.started && !b.destroyed) { b.started = true; b.OnStart(); }
            foreach (var b in behaviours.ToArray())
                if (b.running && b.started && !b.destroyed && !b.dying) b.OnUpdate();

            // (5) Invoke
            var due = invokes.Where(i => Time.t + 1e-5 >= i.due).OrderBy(i => i.due).ToList();
            foreach (var i in due)
            {
                invokes.Remove(i);
                if (!i.target) continue;
                var m = Messages.Find(i.target.GetType(), i.method, false, null);
                if (m == null) Debug.Log("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
                else Messages.Call(i.target, m, null);
            }

            // (6) coroutines
            foreach (var c in coroutines.ToArray())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);

            // (7) tweens
            Guard(() => DG.Tweening.TweenRunner.Tick(Time.unscaledDeltaTime, Time.deltaTime));

            // (8) end of frame
            _phase = Phase.EndOfFrame;
            foreach (var c in coroutines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && Time.frameCount >= c.frame) Advance(c);
            coroutines.RemoveAll(c => c.done);

            // (9) deferred Destroy
            foreach (var d in delayedDestroys.ToArray())
                if (Time.t + 1e-5 >= d.due) { delayedDestroys.Remove(d); Object.Destroy(d.obj); }
            for (int guard = 0; pendingDestroys.Count > 0 && guard < 100; guard++)
            {
                var list = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (var o in list) DestroyNow(o);
            }

            // (10) scene load
            if (pendingScene != null)
            {
                var n = pendingScene;
                pendingScene = null;
                DoLoad(n);
            }
            foreach (var op in asyncLoads.ToArray())
            {
                // Here an async load finishes in the first frame that allows activation, and
                // progress goes straight to 1. Unity loads over several frames and holds progress
                // at 0.9 while allowSceneActivation is false.
                if (!op.allowSceneActivation) continue;
                asyncLoads.Remove(op);
                DoLoad(op.sceneName);
                op.isDone = true;
                op.progress = 1f;
            }
            _phase = Phase.Idle;
        }

        // ---- scenes ------------------------------------------------------------------------
        static void DoLoad(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go._transform._parent == null && !go.persistent) DestroyTree(go);
            activeScene = name;
            suspend++;
            try { build(); }
            finally { suspend--; }
            if (suspend > 0) return;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go._transform._parent == null) Refresh(go);
        }

        // ---- activation and destruction ----------------------------------------------------
        /// <summary>Tells the object's and its children's behaviours whether they are now active in the hierarchy.</summary>
        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.destroyed) return;
            bool now = go.activeInHierarchy && !go.dying;
            bool was = go.activeState;
            go.activeState = now;
            if (was && !now) StopCoroutines(go);
            foreach (var c in go.components.ToArray())
            {
                if (go.activeState != now) break;
                if (c is Behaviour b) b.UpdateState(now);
            }
            foreach (var child in go._transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o || o.dying) return;
            if (o is GameObject go) DestroyTree(go);
            else if (o is Transform t) DestroyTree(t.gameObject);
            else if (o is Component c) DestroyComponent(c);
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject root)
        {
            var all = new List<GameObject>();
            Gather(root, all);
            foreach (var g in all)
            {
                g.dying = true;
                foreach (var c in g.components) c.dying = true;
            }
            foreach (var g in all)
            {
                if (g.activeState) StopCoroutines(g);
                g.activeState = false;
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.running) { b.running = false; b.OnDisabled(); }
            }
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    if (c is Behaviour b && b.awoken) b.OnDestroyed();
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            root._transform.SetParentRaw(null);
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            invokes.RemoveAll(i => i.target.destroyed);
            foreach (var c in coroutines) if (c.owner.destroyed) c.done = true;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var child in go._transform.children) Gather(child.gameObject, all);
        }

        static void DestroyComponent(Component c)
        {
            c.dying = true;
            if (c is Behaviour b)
            {
                if (b.running) { b.running = false; b.OnDisabled(); }
                if (b is MonoBehaviour mb) StopCoroutines(mb);
                if (b.awoken) b.OnDestroyed();
                behaviours.Remove(b);
            }
            c.destroyed = true;
            c._go.components.Remove(c);
            invokes.RemoveAll(i => i.target == (object)c);
        }

        // ---- coroutines --------------------------------------------------------------------
        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb) c.done = true;
        }

        static void StopCoroutines(GameObject go)
        {
            foreach (var c in coroutines) if (c.owner._go == (object)go) c.done = true;
        }

        /// <summary>The number of the frame now running (in step (1): the one starting; between frames: the last one).</summary>
        static int FrameNow => _phase == Phase.BeforeFrame ? Time.frameCount + 1 : Time.frameCount;

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        internal static void Advance(Coroutine c)
        {
            c.wait = null;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); c.done = true; break; }
                if (c.done) break;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator sub) { c.stack.Push(sub); continue; }
                if (y is WaitUntil wu && Check(c, wu)) continue;
                if (y is Coroutine co && co.done) continue;
                c.wait = y;
                c.frame = FrameNow + 1;
                if (y is WaitForEndOfFrame) c.frame = _phase == Phase.EndOfFrame ? Time.frameCount + 1 : FrameNow;
                else if (y is WaitForSeconds ws) c.until = Time.t + ws.seconds;
                else if (y is Coroutine) c.frame = FrameNow;
                break;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.frame) return false;
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.t + 1e-5 >= c.until;
                case WaitUntil wu: return Check(c, wu);
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.done;
                default: return true;
            }
        }

        static bool Check(Coroutine c, WaitUntil wu)
        {
            try { return wu.predicate(); }
            catch (Exception e) { LogException(e); c.done = true; return false; }
        }

        // ---- output ------------------------------------------------------------------------
        internal static void Print(string line) => (Log ?? Console.WriteLine)(line);

        internal static void LogException(Exception e) => Print(e.ToString());

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }
    }
}
