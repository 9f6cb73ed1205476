// Plain stand-in for the Unity engine: the scene's objects and the loop that drives them, time,
// input, the console and random numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in's own: the host builds a scene, then steps its frames. Scripts get Awake, Start before
    /// their first Update, FixedUpdate each fixed step, Update each frame and their coroutines, while
    /// active in the hierarchy and not part of a prefab, and OnDestroy when their game object is
    /// destroyed after they awoke.
    /// </summary>
    public static class Engine
    {
        private const float FixedDeltaTime = 0.02f;
        internal static readonly List<GameObject> objects = new();
        private static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new();
        private static readonly List<(Object target, float time)> destroys = new();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        private static float fixedTime;

        /// <summary>Removes the objects of the scene before and starts time and input anew.</summary>
        public static void NewScene()
        {
            foreach (var go in objects.ToArray())
                Remove(go);
            coroutines.Clear();
            destroys.Clear();
            Time.time = Time.deltaTime = fixedTime = 0;
            Input.Reset();
        }

        public static void Frame(float deltaTime)
        {
            Time.time += deltaTime;
            Time.deltaTime = deltaTime;
            var behaviours = Behaviours();
            foreach (var b in behaviours.Where(b => !b.awoken))
                Call(b, "Awake");
            foreach (var b in behaviours.Where(b => Alive(b) && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            for (Time.deltaTime = FixedDeltaTime; fixedTime + FixedDeltaTime <= Time.time; fixedTime += FixedDeltaTime)
            {
                foreach (var b in behaviours.Where(b => Alive(b) && b.started))
                    Call(b, "FixedUpdate");
                foreach (var body in Live().SelectMany(go => go.components.OfType<Rigidbody>()))
                    body.position += body.velocity * FixedDeltaTime;
            }
            Time.deltaTime = deltaTime;
            foreach (var b in behaviours.Where(b => Alive(b) && b.started))
                Call(b, "Update");
            foreach (var c in coroutines.ToArray())
                if (!Alive(c.owner) || !c.routine.MoveNext())
                    coroutines.Remove(c);
            foreach (var d in destroys.ToArray().Where(d => d.time <= Time.time))
            {
                destroys.Remove(d);
                Remove(d.target);
            }
            Input.EndFrame();
        }

        /// <summary>Game objects active in the hierarchy that are not part of a prefab, in creation order.</summary>
        internal static IEnumerable<GameObject> Live() => objects.Where(go => go.activeInHierarchy && !Root(go).isPrefab);

        private static GameObject Root(GameObject go) => go.transform.parent == null ? go : Root(go.transform.parent.gameObject);

        private static List<MonoBehaviour> Behaviours() => Live().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();

        private static bool Alive(MonoBehaviour b) => b && b.gameObject.activeInHierarchy;

        /// <summary>Calls a script's message by name, private ones too; an exception is logged, as in Unity.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            if (message == "Awake")
                b.awoken = true;
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                method?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add((owner, routine));
        }

        internal static void Destroy(Object target, float time) => destroys.Add((target, time));

        private static void Remove(Object target)
        {
            if (target is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                    Remove(child.gameObject);
                foreach (var b in go.components.OfType<MonoBehaviour>().Where(b => b.awoken && b))
                    Call(b, "OnDestroy");
                foreach (var component in go.components)
                    component.destroyed = true;
                go.transform.SetParent(null);
                objects.Remove(go);
            }
            else if (target is Component component)
                component.gameObject.components.Remove(component);
            target.destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Input
    {
        private static bool down, up;
        private static readonly Dictionary<string, float> axes = new();

        /// <summary>Screen pixels; the host sets it.</summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;

        /// <summary>Stand-in's own: the host presses or releases the left button for the next frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            if (pressed)
                down = true;
            else
                up = true;
        }

        /// <summary>Stand-in's own: the host holds an axis at a value from -1 to 1.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = Mathf.Clamp(value, -1, 1);

        internal static void EndFrame() => down = up = false;

        internal static void Reset()
        {
            EndFrame();
            axes.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(Object context, string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        private static readonly System.Random random = new();

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }
}
