// Stand-in of the Unity engine's player loop, written from the calls that the game makes:
// object life cycle (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable,
// OnDestroy), coroutines, Destroy at the end of the frame, scene loading and the
// copying of hierarchies by Instantiate. Engine is the host's side: it registers scenes and
// assets and advances frames; the game never calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static bool s_bBuildingAssets;
        internal static int s_iActiveScene = -1;
        static int s_iSuspend;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<KeyValuePair<float, Object>> s_destroys = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<int, KeyValuePair<string, Action>> s_scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        static AsyncOperation s_pendingLoad;
        static float s_fFixedAccumulator;
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        // ---- host side ----
        public static void RegisterScene(int buildIndex, string name, Action build) { s_scenes[buildIndex] = new KeyValuePair<string, Action>(name, build); }
        public static string SceneName(int buildIndex) { return s_scenes.TryGetValue(buildIndex, out var s) ? s.Key : null; }
        internal static int SceneIndex(string name) { return s_scenes.Where(s => s.Value.Key == name).Select(s => s.Key).DefaultIfEmpty(-1).First(); }

        /// <summary>Builds a prefab or other asset: its objects are not in any scene and never wake up.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = s_bBuildingAssets;
            s_bBuildingAssets = true;
            try { return build(); } finally { s_bBuildingAssets = was; }
        }

        /// <summary>Loads a scene at once (the player's first scene).</summary>
        public static void LoadSceneNow(int buildIndex) { DoLoadScene(buildIndex); }

        /// <summary>One frame of the player loop.</summary>
        public static void Step()
        {
            FrameCount++;
            // Each Step advances time by exactly 1/60 s, and that step is scaled by timeScale for
            // Time.time and deltaTime; Unity measures the real length of each frame.
            Time.Advance(FrameTime);
            StartPending();
            s_fFixedAccumulator += FrameTime * Time.timeScale;
            while (Time.timeScale > 0 && s_fFixedAccumulator >= Time.fixedDeltaTime)
            {
                s_fFixedAccumulator -= Time.fixedDeltaTime;
                Time.s_bInFixedStep = true;
                try
                {
                    ForEachBehaviour(mb => mb.m_bStarted, mb => CallMessage(mb, "FixedUpdate", null));
                    Physics2D.Simulate(Time.fixedDeltaTime);
                }
                finally { Time.s_bInFixedStep = false; }
            }
            StartPending();
            EventSystems.EventSystem.Process();
            ForEachBehaviour(mb => mb.m_bStarted, mb => CallMessage(mb, "Update", null));
            foreach (GameObject go in LiveObjects())
                foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                    TickCoroutines(mb);
            foreach (Animator a in LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Animator>()).ToArray())
                if (a.enabled && !a.m_bDestroyed) a.Tick();
            ForEachBehaviour(mb => mb.m_bStarted, mb => CallMessage(mb, "LateUpdate", null));
            foreach (var d in s_destroys.ToArray())
                if (d.Key <= Time.time) { s_destroys.Remove(d); DestroyNow(d.Value); }
            if (s_pendingLoad != null) AdvanceSceneLoad();
            Input.EndFrame();
        }

        /// <summary>Start, before the first Update (and physics step) of each behaviour, and before the host's clicks reach it.</summary>
        public static void StartPending() { ForEachBehaviour(mb => !mb.m_bStarted, mb => { mb.m_bStarted = true; CallMessage(mb, "Start", null); }); }

        static void ForEachBehaviour(Func<MonoBehaviour, bool> filter, Action<MonoBehaviour> action)
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_bAwoken && mb.m_bEnabled && !mb.m_bDestroyed && go.activeInHierarchy && filter(mb)) action(mb);
            }
        }

        static void TickCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in mb.m_coroutines.ToArray())
            {
                if (mb.m_bDestroyed || !mb.gameObject.activeInHierarchy) co.m_bDone = true;
                if (!co.m_bDone && co.IsReady()) co.Step();
                if (co.m_bDone) mb.m_coroutines.Remove(co);
            }
        }

        // ---- objects ----
        internal static void Register(GameObject go) { if (!go.m_bIsAsset) s_objects.Add(go); }
        internal static List<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_bDestroyed).ToList(); }
        internal static IEnumerable<GameObject> SceneRoots(int scene)
        {
            return LiveObjects().Where(g => g.transform.parent == null && g.m_iScene == scene && !g.m_bDontDestroy);
        }

        internal static Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) Cloner.ApplySerializerDefaults(c);
            return c;
        }

        internal static void OnComponentAdded(Component c)
        {
            if (s_iSuspend == 0 && c is MonoBehaviour mb && !c.gameObject.m_bIsAsset && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.m_bAwoken = true;
            CallMessage(mb, "Awake", null);
            if (mb.m_bEnabled && !mb.m_bDestroyed && mb.gameObject.activeInHierarchy && !mb.m_bEnableCalled)
            {
                mb.m_bEnableCalled = true;
                CallMessage(mb, "OnEnable", null);
            }
        }

        internal static void Suspend() { s_iSuspend++; }
        internal static void Resume()
        {
            if (--s_iSuspend > 0) return;
            foreach (GameObject go in LiveObjects())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
                        if (!mb.m_bAwoken && !mb.m_bDestroyed && go.activeInHierarchy) Wake(mb);
        }

        internal static void OnActivationChanged(GameObject go, bool wasActive)
        {
            if (go.m_bIsAsset || s_iSuspend > 0) return;
            bool nowActive = go.activeInHierarchy;
            if (nowActive == wasActive) return;
            PropagateActivation(go, nowActive);
        }

        static void PropagateActivation(GameObject go, bool nowActive)
        {
            if (!go.m_bActiveSelf) return;
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.m_bDestroyed) continue;
                if (nowActive)
                {
                    if (!mb.m_bAwoken) Wake(mb);
                    else if (mb.m_bEnabled && !mb.m_bEnableCalled) { mb.m_bEnableCalled = true; CallMessage(mb, "OnEnable", null); }
                }
                else
                {
                    foreach (Coroutine co in mb.m_coroutines) co.m_bDone = true;
                    if (mb.m_bEnableCalled) { mb.m_bEnableCalled = false; CallMessage(mb, "OnDisable", null); }
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray()) PropagateActivation(child.gameObject, nowActive);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb) || !mb.m_bAwoken || mb.m_bDestroyed || !mb.gameObject.activeInHierarchy) return;
            if (mb.m_bEnabled && !mb.m_bEnableCalled) { mb.m_bEnableCalled = true; CallMessage(mb, "OnEnable", null); }
            else if (!mb.m_bEnabled && mb.m_bEnableCalled) { mb.m_bEnableCalled = false; CallMessage(mb, "OnDisable", null); }
        }

        internal static void ScheduleDestroy(Object obj, float t) { s_destroys.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_bDestroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.m_bDestroyed = true;
                s_objects.Remove(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component comp) { DestroyComponent(comp); comp.gameObject.m_components.Remove(comp); }
            else obj.m_bDestroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_bDestroyed) return;
            if (c is MonoBehaviour mb && mb.m_bAwoken)
            {
                foreach (Coroutine co in mb.m_coroutines) co.m_bDone = true;
                if (mb.m_bEnableCalled) { mb.m_bEnableCalled = false; CallMessage(mb, "OnDisable", null); }
                CallMessage(mb, "OnDestroy", null);
            }
            c.m_bDestroyed = true;
        }

        // ---- messages ----
        internal static MethodInfo FindMessage(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            if (s_messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return s_messages[key] = found;
        }

        internal static void CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMessage(mb.GetType(), name);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        // ---- scenes ----
        internal static AsyncOperation RequestLoad(int buildIndex, bool bAsync)
        {
            if (!s_scenes.ContainsKey(buildIndex)) { Debug.LogError("Scene " + buildIndex + " couldn't be loaded because it has not been added to the build settings"); return null; }
            s_pendingLoad = new AsyncOperation { m_iScene = buildIndex, m_iFramesLeft = bAsync ? 2 : 0 };
            return s_pendingLoad;
        }

        static void AdvanceSceneLoad()
        {
            AsyncOperation op = s_pendingLoad;
            // Progress is simulated here. An async load shows 0.45 and then 0.9 over two Steps and
            // builds the scene on the third, while LoadScene builds it at the first check. Unity
            // reports real progress and has allowSceneActivation, which this stub lacks.
            if (op.m_iFramesLeft-- > 0) { op.progress = Math.Min(0.9f, op.progress + 0.45f); return; }
            s_pendingLoad = null;
            DoLoadScene(op.m_iScene);
            op.progress = 1f;
            op.isDone = true;
        }

        static void DoLoadScene(int buildIndex)
        {
            foreach (GameObject root in LiveObjects().Where(g => g.transform.parent == null && !g.m_bDontDestroy)) DestroyNow(root);
            s_destroys.RemoveAll(d => d.Value.m_bDestroyed);
            s_iActiveScene = buildIndex;
            Suspend();
            try { s_scenes[buildIndex].Value(); }
            finally { Resume(); }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator m_routine;
        object m_wait;
        int m_iReadyFrame;
        float m_fWaitUntil;
        internal bool m_bDone;

        internal Coroutine(IEnumerator routine) { m_routine = routine; }

        internal bool IsReady()
        {
            switch (m_wait)
            {
                case WaitForSeconds w: return Time.time >= m_fWaitUntil;
                case WaitUntil w: return w.m_predicate();
                // A yielded AsyncOperation, like null or any other value, resumes on the next
                // frame in this stub; Unity keeps the coroutine waiting until the operation is
                // done.
                default: return Engine.FrameCount >= m_iReadyFrame;
            }
        }

        internal void Step()
        {
            while (!m_bDone)
            {
                bool bMore;
                try { bMore = m_routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_bDone = true; return; }
                if (!bMore) { m_bDone = true; return; }
                object y = m_routine.Current;
                m_wait = y;
                m_iReadyFrame = Engine.FrameCount + 1;
                if (y is WaitForSeconds ws) m_fWaitUntil = Time.time + ws.m_fSeconds;
                if (y is WaitUntil wu && wu.m_predicate()) continue;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_fSeconds; public WaitForSeconds(float seconds) { m_fSeconds = seconds; } }
    public sealed class WaitUntil : YieldInstruction { internal readonly Func<bool> m_predicate; public WaitUntil(Func<bool> predicate) { m_predicate = predicate; } }

    public class AsyncOperation : YieldInstruction
    {
        internal int m_iScene, m_iFramesLeft;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Time
    {
        internal static bool s_bInFixedStep;
        static float s_fTime, s_fDelta, s_fUnscaledTime, s_fUnscaledDelta;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get { return s_fTime; } }
        public static float deltaTime { get { return s_bInFixedStep ? fixedDeltaTime : s_fDelta; } }
        public static float unscaledTime { get { return s_fUnscaledTime; } }
        public static float unscaledDeltaTime { get { return s_fUnscaledDelta; } }
        /// <summary>
        /// Here this returns the same simulated unscaled clock, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_fUnscaledTime; } }
        internal static void Advance(float dt)
        {
            s_fUnscaledDelta = dt;
            s_fUnscaledTime += dt;
            s_fDelta = dt * timeScale;
            s_fTime += s_fDelta;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_iIndex;
        public string name { get { return Engine.SceneName(m_iIndex); } }
        public GameObject[] GetRootGameObjects() { return Engine.SceneRoots(m_iIndex).ToArray(); }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_iIndex = Engine.s_iActiveScene }; }
        public static void LoadScene(string sceneName) { Engine.RequestLoad(Engine.SceneIndex(sceneName), false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoad(Engine.SceneIndex(sceneName), true); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.RequestLoad(sceneBuildIndex, true); }
    }
}
