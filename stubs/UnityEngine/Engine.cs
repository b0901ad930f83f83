/*
 * Stand-in for the Unity engine's player loop and scene manager (UnityEngine.SceneManagement): not
 * Unity's code. The host registers a builder for each scene, sets touches and runs frames; each
 * frame sends Start, then Update, advances the tweens, resumes coroutines and removes the objects
 * destroyed in it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static int activeScene = -1;
        private static int pendingScene = -1, frame;
        private static float pendingAt;

        // Lets the tween library advance once a frame, after Update.
        public static event Action Tick;

        public static IEnumerable<GameObject> ActiveObjects => objects.Where(o => o.activeInHierarchy);

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        // Takes an object and its children out of the scene, to be cloned by Instantiate.
        public static void Prefab(GameObject prefab)
        {
            objects.Remove(prefab);
            foreach (var child in prefab.transform.children)
                Prefab(child.gameObject);
        }

        public static void Touch(TouchPhase phase, Vector2 position) =>
            Input.touches.Add(new Touch { phase = phase, position = position });

        public static void Run(float seconds)
        {
            for (var i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            if (pendingScene >= 0 && Time.time >= pendingAt)
                Load();
            foreach (var behaviour in Behaviours().Where(b => !b.started && b.gameObject.activeInHierarchy))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started && b.gameObject.activeInHierarchy))
                Send(behaviour, "Update");
            Tick?.Invoke();
            foreach (var coroutine in coroutines.ToList())
            {
                if (coroutine.owner == null)
                    coroutines.Remove(coroutine);
                else if (coroutine.frame < frame && Time.time >= coroutine.wakeAt
                         && !(coroutine.routine.Current is CustomYieldInstruction wait && wait.keepWaiting)
                         && !Step(coroutine))
                    coroutines.Remove(coroutine);
            }
            foreach (var gameObject in doomed.ToList())
                Kill(gameObject);
            doomed.Clear();
            Input.touches.Clear();
        }

        internal static void LoadScene(int index, float delay)
        {
            pendingScene = index;
            pendingAt = Time.time + delay;
        }

        /// <summary>
        /// Awake goes to every behaviour, even on inactive objects, unlike Unity, which delays
        /// Awake until an object is first active.
        /// </summary>
        internal static void Awake(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                Send(behaviour, "Awake");
            foreach (var child in gameObject.transform.children.ToList())
                Awake(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine, frame = frame };
            if (Step(coroutine))
                coroutines.Add(coroutine);
            return coroutine;
        }

        // Runs a coroutine up to its next yield; false when it has ended.
        private static bool Step(Coroutine coroutine)
        {
            try
            {
                if (!coroutine.routine.MoveNext())
                    return false;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                return false;
            }
            coroutine.frame = frame;
            coroutine.wakeAt = coroutine.routine.Current is WaitForSeconds wait ? Time.time + wait.seconds - 1e-4f : 0;
            return true;
        }

        private static void Load()
        {
            var index = pendingScene;
            pendingScene = -1;
            foreach (var gameObject in objects.Where(o => o.transform.parent == null && !o.Kept).ToList())
                Kill(gameObject);
            activeScene = index;
            var first = objects.Count;
            scenes[index]();
            foreach (var gameObject in objects.Skip(first).Where(o => o.transform.parent == null).ToList())
                Awake(gameObject);
        }

        private static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            foreach (var child in gameObject.transform.children.ToList())
                Kill(child.gameObject);
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                Send(behaviour, "OnDestroy");
            foreach (var component in gameObject.components)
                component.destroyed = true;
            gameObject.destroyed = true;
            objects.Remove(gameObject);
            gameObject.transform.parent?.children.Remove(gameObject.transform);
        }

        private static List<MonoBehaviour> Behaviours() =>
            objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        // Calls a message such as Start on a behaviour, as Unity does, even when it is private.
        private static void Send(MonoBehaviour behaviour, string message)
        {
            for (var type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(behaviour, null);
                }
                catch (TargetInvocationException e)
                {
                    Console.Error.WriteLine(e.InnerException);
                }
                return;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// This value is fixed and settable here, unlike Unity, whose deltaTime is read-only and
        /// measured each frame; every frame advances time by exactly this step.
        /// </summary>
        public static float deltaTime { get; set; } = 1 / 60f;
        public static float time { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };

        // The scene is loaded at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex, 0);

        // The scene is loaded after a load time of one second.
        public static void LoadSceneAsync(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex, 1);
    }
}
