// Stand-in for the Unity engine's player loop, for the host program: the scene's objects,
// messages sent by name, frames, fixed steps, coroutines, deferred destroys, one-frame input and
// registered assets. Also Time, Input and Screen as the scripts read them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1 / 60f;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        private static readonly List<Routine> Routines = new List<Routine>();
        private static readonly List<KeyValuePair<Object, float>> Destroys = new List<KeyValuePair<Object, float>>();
        internal static bool InFixedStep;
        internal static float FrameClock;
        internal static float FixedClock;
        private static int _frameCount;

        /// <summary>
        /// Set by Application.Quit: the host stops.
        /// </summary>
        public static bool QuitRequested;

        private class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator Body;
            public float WakeTime;
            public int Frame;
        }

        /// <summary>
        /// Runs one frame: Awake and Start where due, the fixed steps that catch up with the clock
        /// (FixedUpdate, then physics), Update, due coroutines, due destroys.
        /// </summary>
        public static void Frame()
        {
            Time.realtimeSinceStartup += FrameTime;
            FrameClock += FrameTime * Time.timeScale;
            _frameCount++;

            foreach (var behaviour in ActiveBehaviours().Where(i => !i.awoken))
            {
                behaviour.awoken = true;
                Send(behaviour, "Awake", null);
            }
            foreach (var behaviour in ActiveBehaviours().Where(i => !i.started && i.enabled))
            {
                behaviour.started = true;
                Send(behaviour, "Start", null);
            }
            while (Time.timeScale > 0 && FixedClock + Time.fixedDeltaTime <= FrameClock)
            {
                FixedClock += Time.fixedDeltaTime;
                InFixedStep = true;
                Broadcast("FixedUpdate", null);
                Physics.Step(Time.fixedDeltaTime);
                InFixedStep = false;
            }
            Broadcast("Update", null);

            foreach (var routine in Routines.Where(i => i.WakeTime <= Time.time && i.Frame < _frameCount).ToList())
            {
                if (!Routines.Remove(routine)) continue;
                if (routine.Owner != null && routine.Owner.gameObject.activeInHierarchy) Step(routine);
            }
            foreach (var pair in Destroys.Where(i => i.Value <= Time.time).ToList())
            {
                Destroys.Remove(pair);
                DestroyNow(pair.Key);
            }
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            for (var i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>
        /// The key counts as released in the next frame only.
        /// </summary>
        public static void KeyUp(KeyCode key)
        {
            Input.KeyUp = key;
        }

        /// <summary>
        /// A press of the left mouse button at that screen point, in the next frame only.
        /// </summary>
        public static void Click(Vector3 screenPoint)
        {
            Input.mousePosition = screenPoint;
            Input.MouseDown = true;
        }

        /// <summary>
        /// Makes an asset loadable by Resources.Load; a GameObject leaves the scene, as a prefab.
        /// </summary>
        public static void Register(string path, Object asset)
        {
            var prefab = asset as GameObject;
            if (prefab != null) Objects.RemoveAll(i => i.transform.IsChildOf(prefab.transform));
            Assets[path] = asset;
        }

        /// <summary>
        /// Sends the message to every enabled, started behaviour of the active objects.
        /// </summary>
        public static void Broadcast(string message, object argument)
        {
            foreach (var behaviour in ActiveBehaviours().Where(i => i.started && i.enabled)) Send(behaviour, message, argument);
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return Objects.Where(i => i.activeInHierarchy).SelectMany(i => i.components).ToList();
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            return ActiveComponents().OfType<MonoBehaviour>().ToList();
        }

        /// <summary>
        /// Calls the method of that name, public or private, the most derived declaration winning.
        /// An exception is written to the console and the loop goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, object argument)
        {
            if (behaviour.destroyed) return;
            var type = behaviour.GetType();
            var key = type.FullName + "." + message;
            MethodInfo method;
            if (!Methods.TryGetValue(key, out method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(flags).FirstOrDefault(i => i.Name == message);
                Methods[key] = method;
            }
            if (method == null) return;
            try
            {
                var arguments = method.GetParameters().Length == 0 ? null : new[] { argument };
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Step(new Routine { Owner = owner, Body = body });
        }

        private static void Step(Routine routine)
        {
            try
            {
                if (!routine.Body.MoveNext()) return;
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                return;
            }
            var wait = routine.Body.Current as WaitForSeconds;
            routine.WakeTime = Time.time + (wait == null ? 0 : wait.Seconds);
            routine.Frame = _frameCount;
            Routines.Add(routine);
        }

        internal static void StopRoutines(GameObject go)
        {
            Routines.RemoveAll(i => i.Owner.destroyed || i.Owner.transform.IsChildOf(go.transform));
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            Routines.RemoveAll(i => i.Owner == owner);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj != null) Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void DestroyNow(Object obj)
        {
            var component = obj as Component;
            if (component != null)
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            go.transform.SetParent(null, false);
            foreach (var child in Objects.Where(i => i.transform.IsChildOf(go.transform)).ToList())
            {
                child.destroyed = true;
                child.components.ForEach(i => i.destroyed = true);
                Objects.Remove(child);
            }
            StopRoutines(go);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;

        /// <summary>
        /// The clock that timeScale does not touch.
        /// </summary>
        public static float realtimeSinceStartup;

        public static float time { get { return Host.InFixedStep ? Host.FixedClock : Host.FrameClock; } }
        public static float deltaTime { get { return Host.InFixedStep ? fixedDeltaTime : Host.FrameTime * timeScale; } }
    }

    public enum KeyCode
    {
        None,
        Escape,
        T
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// A phone with no finger on it: the host presses the mouse and releases keys.
    /// </summary>
    public static class Input
    {
        internal static KeyCode KeyUp;
        internal static bool MouseDown;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }
        public static bool GetKeyUp(KeyCode key) { return key != KeyCode.None && key == KeyUp; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && MouseDown; }

        internal static void Clear()
        {
            KeyUp = KeyCode.None;
            MouseDown = false;
        }
    }

    /// <summary>
    /// A portrait phone screen.
    /// </summary>
    public static class Screen
    {
        public static int width { get { return 480; } }
        public static int height { get { return 800; } }
    }
}
