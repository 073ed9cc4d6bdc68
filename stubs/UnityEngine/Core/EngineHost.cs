// Stand-in for the Unity engine's player loop (UnityEngine): the host drives frames, scenes and prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const int AssetHandle = -1, DontDestroyHandle = 0;

        private class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double time;
            public float repeat;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        private static readonly List<AsyncOperation> operations = new List<AsyncOperation>();
        private static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        private static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        private static int nextHandle = 1, buildHandle, fixedCount;
        private static double fixedBacklog;
        private static bool inStep, inEndOfFrame;
        private static string pendingScene;
        private static LoadSceneMode pendingMode;
        private static Scene active = new Scene("", -1, 1);

        public static Action<string> Log = line => Console.Out.WriteLine(line);

        public static event Action OnFrame;

        public static event Action OnFrameEnd;

        public static event Action OnReset;

        public static bool QuitRequested { get; internal set; }

        internal static int ActiveHandle => buildHandle != 0 ? buildHandle : active.handle;

        internal static Scene ActiveScene => active;

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            operations.Clear();
            scenes.Clear();
            prefabs.Clear();
            deferred.Clear();
            nextHandle = 1;
            buildHandle = fixedCount = 0;
            fixedBacklog = 0;
            inStep = inEndOfFrame = false;
            pendingScene = null;
            active = new Scene("", -1, 1);
            OnFrame = null;
            OnFrameEnd = null;
            QuitRequested = false;
            SceneManager.ClearEvents();
            Time.Reset();
            // Reseeds with a fixed value on every reset, where Unity picks its startup seed
            // differently on each run.
            Random.InitState(0);
            Input.Reset();
            PlayerPrefs.Forget();
            Resources.Forget();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static GameObject GetPrefab(string name)
        {
            GameObject prefab;
            return name != null && prefabs.TryGetValue(name, out prefab) ? prefab : null;
        }

        public static GameObject CreatePrefab(string name)
        {
            GameObject prefab = new GameObject(name, AssetHandle);
            prefabs[name] = prefab;
            return prefab;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        public static void RunSeconds(float seconds) => Run((int)Math.Ceiling(seconds * 60f - 1e-3f));

        public static void Step()
        {
            inStep = true;
            Time.frameCount++;
            Time.unscaledNow += Time.FrameSeconds;
            Time.now += Time.deltaTime;
            RunStarts();
            fixedBacklog += Time.deltaTime;
            // Runs every whole fixed step owed by the accumulated time within this one frame.
            // There is no cap like Unity's Time.maximumDeltaTime, so a large deltaTime gives many
            // FixedUpdate calls in a single Step.
            while (Time.fixedDeltaTime > 0f && fixedBacklog >= Time.fixedDeltaTime - 1e-6)
            {
                fixedBacklog -= Time.fixedDeltaTime;
                Time.fixedNow += Time.fixedDeltaTime;
                Time.inFixed = true;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                fixedCount++;
                Resume(c => c.wait is WaitForFixedUpdate && fixedCount > c.waitFixed);
                Time.inFixed = false;
            }
            OnFrame?.Invoke();
            RunStarts();
            CallAll("Update");
            RunInvokes();
            Resume(Due);
            CallAll("LateUpdate");
            inEndOfFrame = true;
            Resume(c => c.wait is WaitForEndOfFrame && Time.frameCount >= c.waitFrame);
            inEndOfFrame = false;
            OnFrameEnd?.Invoke();
            RunDestroys();
            foreach (AsyncOperation op in operations.ToArray())
            {
                // An async load gets no real loading time, unlike Unity. Progress jumps to 0.9 on
                // the first Step after the request. On a later Step where allowSceneActivation is
                // set, the operation is removed and completed, which runs the registered scene
                // build.
                if (op.progress < 0.9f) op.progress = 0.9f;
                else if (op.allowSceneActivation)
                {
                    operations.Remove(op);
                    op.Complete();
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadNow(name, pendingMode);
            }
            Input.EndFrame();
            inStep = false;
        }

        private static bool Due(Coroutine c)
        {
            object w = c.wait;
            if (w is WaitForFixedUpdate || w is WaitForEndOfFrame || w is Coroutine) return false;
            if (Time.frameCount <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.now + 1e-6 >= c.waitUntil;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        internal static IEnumerable<GameObject> LiveObjects() => objects.ToArray();

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            List<GameObject> all = new List<GameObject> { root };
            for (int i = 0; i < all.Count; i++)
            {
                foreach (Transform child in all[i].transform) all.Add(child.gameObject);
            }
            return all;
        }

        internal static void Register(GameObject go)
        {
            bool live = go.sceneHandle != AssetHandle;
            objects.Remove(go);
            if (live) objects.Add(go);
            foreach (Component c in go.components)
            {
                if (!(c is MonoBehaviour mb)) continue;
                behaviours.Remove(mb);
                if (live) behaviours.Add(mb);
            }
        }

        internal static void Added(MonoBehaviour mb)
        {
            if (mb.gameObject.sceneHandle == AssetHandle) return;
            behaviours.Add(mb);
            if (buildHandle != 0)
            {
                mb.pending = true;
                deferred.Add(mb);
            }
            else
            {
                Refresh(mb);
            }
        }

        internal static void AddedClones(List<MonoBehaviour> list)
        {
            list.RemoveAll(mb => mb.gameObject.sceneHandle == AssetHandle);
            behaviours.AddRange(list);
            if (buildHandle != 0) deferred.AddRange(list);
            else Activate(list);
        }

        internal static void Refresh(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.pending || mb.gameObject.sceneHandle == AssetHandle) return;
            if (mb.gameObject.activeInHierarchy && !mb.awakened)
            {
                mb.awakened = true;
                Call(mb, "Awake");
                if (mb.destroyed) return;
            }
            bool activeInHierarchy = mb.gameObject.activeInHierarchy;
            bool should = activeInHierarchy && mb.enabled && mb.awakened;
            if (should && !mb.live)
            {
                mb.live = true;
                Call(mb, "OnEnable");
            }
            else if (!should && mb.live)
            {
                mb.live = false;
                Call(mb, "OnDisable");
            }
            if (!activeInHierarchy) StopRoutines(mb, c => true);
        }

        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (GameObject go in Hierarchy(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is MonoBehaviour mb) Refresh(mb);
                }
            }
        }

        internal static void Activate(List<MonoBehaviour> list)
        {
            foreach (MonoBehaviour mb in list) mb.pending = false;
            foreach (MonoBehaviour mb in list) Refresh(mb);
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.live || mb.started || mb.destroyed) continue;
                mb.started = true;
                Call(mb, "Start");
            }
        }

        private static void CallAll(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && mb.started && !mb.destroyed) Call(mb, method);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            (Type, string, Type) key = (type, name, arg?.GetType());
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
                    {
                        found = m;
                        break;
                    }
                    if (ps.Length == 0 && found == null) found = m;
                }
            }
            methods[key] = found;
            return found;
        }

        internal static bool Call(Object target, string name) => Message(target, name, null);

        internal static bool Message(Object target, string name, object arg)
        {
            MethodInfo m = FindMethod(target.GetType(), name, arg);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) StartRoutine(mb, routine, name);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || owner.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                Finish(c);
                return;
            }
            object w = c.routine.Current;
            c.wait = w;
            c.waitFrame = Time.frameCount;
            c.waitFixed = fixedCount;
            if (w is WaitForSeconds s) c.waitUntil = Time.now + s.seconds;
            else if (w is WaitForEndOfFrame && inEndOfFrame) c.waitFrame++;
            else if (w is CustomYieldInstruction y && !y.keepWaiting) c.wait = null;
            else if (w is IEnumerator e && !(w is CustomYieldInstruction))
            {
                Coroutine child = new Coroutine { owner = c.owner, routine = e, method = c.method, waiter = c };
                c.nested = child;
                c.wait = child;
                coroutines.Add(child);
                Advance(child);
                if (child.done && c.wait == child) c.wait = null;
            }
            else if (w is Coroutine other)
            {
                if (other.done) c.wait = null;
                else other.waiter = c;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            Coroutine w = c.waiter;
            if (w != null && !w.done && w.wait == c) Advance(w);
        }

        private static void Resume(Predicate<Coroutine> ready)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && ready(c)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner != owner || c.done || !match(c)) continue;
                for (Coroutine n = c; n != null; n = n.nested) n.done = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = Time.now + time, repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method) => invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (Time.now + 1e-6 < i.time || !invokes.Contains(i)) continue;
                if (i.repeat > 0f) i.time += i.repeat;
                else invokes.Remove(i);
                if (i.owner.destroyed) invokes.Remove(i);
                else Call(i.owner, i.method);
            }
        }

        internal static void QueueDestroy(Object obj, float t) => doomed.Add(new KeyValuePair<Object, double>(obj, Time.now + t));

        private static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<KeyValuePair<Object, double>> due = doomed.FindAll(d => d.Value <= Time.now + 1e-6);
                if (due.Count == 0) return;
                doomed.RemoveAll(due.Contains);
                foreach (KeyValuePair<Object, double> d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                List<GameObject> all = Hierarchy(go);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray()) Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.DetachFromParent();
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component comp)
            {
                Disable(comp);
                Kill(comp);
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Call(obj, "OnDisable");
                    Call(obj, "OnDestroy");
                }
                obj.destroyed = true;
            }
        }

        private static void Disable(Component c)
        {
            if (!(c is MonoBehaviour mb) || !mb.live) return;
            mb.live = false;
            Call(mb, "OnDisable");
        }

        private static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopRoutines(mb, x => true);
                CancelInvokes(mb, null);
                if (mb.awakened) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.Key == name);

        internal static bool RequestScene(string name, LoadSceneMode mode)
        {
            if (name == null || SceneIndex(name) < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return false;
            }
            // A request made during Step is held until the end of that Step, much as Unity's
            // LoadScene finishes on the next frame. A request made between Steps, which Unity has
            // no equivalent for, builds the scene at once. A later request in the same Step
            // overwrites an earlier pending one.
            if (inStep)
            {
                pendingScene = name;
                pendingMode = mode;
            }
            else
            {
                LoadNow(name, mode);
            }
            return true;
        }

        internal static AsyncOperation RequestSceneAsync(string name, LoadSceneMode mode)
        {
            if (name == null || SceneIndex(name) < 0)
            {
                RequestScene(name, mode);
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            op.activate = () => LoadNow(name, mode);
            operations.Add(op);
            return op;
        }

        private static void LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && go.sceneHandle != DontDestroyHandle) DestroyNow(go);
                }
            }
            int index = SceneIndex(name);
            Scene scene = new Scene(name, index, ++nextHandle);
            if (mode == LoadSceneMode.Single)
            {
                active = scene;
            }
            Log("[Scene] " + name);
            List<MonoBehaviour> built = deferred = new List<MonoBehaviour>();
            buildHandle = scene.handle;
            try
            {
                scenes[index].Value?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildHandle = 0;
                deferred = new List<MonoBehaviour>();
            }
            Activate(built);
            SceneManager.RaiseLoaded(scene, mode);
        }

        /// <summary>
        /// Only sets QuitRequested and sends OnApplicationQuit to behaviours not yet destroyed.
        /// Frames can still be stepped and no object is destroyed, where Unity goes on to shut the
        /// player down and destroy its objects.
        /// </summary>
        internal static void Quit()
        {
            QuitRequested = true;
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed) Call(mb, "OnApplicationQuit");
            }
        }
    }
}
