// A stand-in for the Unity engine, which can't run here: objects, components, the scene and the
// frame step that the host calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        // Fields of the copied components that point at the original or its components point at the copy's.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // Only a GameObject can be copied here, without children, its components as shallow
            // copies; Unity also accepts a component and copies the hierarchy.
            GameObject src = (GameObject)original, copy = new GameObject(src.name + "(Clone)") { tag = src.tag };
            copy.SetActive(src.activeSelf);
            var map = new Dictionary<object, object> { [src] = copy, [src.transform] = copy.transform };
            foreach (Component c in src.components.Skip(1))
            {
                Component k = (Component)c.MemberwiseClone();
                map[c] = k;
                copy.components.Add(k);
            }
            foreach (Component k in copy.components.Skip(1))
            {
                if (k is Behaviour b) b.started = false;
                for (Type t = k.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(k, Map(f.GetValue(k), map));
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value is Array a)
            {
                a = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(Map(a.GetValue(i), map), i);
                return a;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        public static void Destroy(Object obj)
        {
            // Here a GameObject leaves the scene at once and a component is not removed; Unity
            // destroys either after the current Update loop.
            Engine.scene.Remove(obj as GameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!prefab) Engine.scene.Add(this);
        }

        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.scene.Find(g => g.activeSelf && g.name == name);

        /// <summary>
        /// An undefined tag gives an empty array here, where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.FindAll(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool started;
        public bool isActiveAndEnabled => enabled && gameObject.activeSelf;

        internal object Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName)
        {
            Routine r = new Routine { owner = this, steps = (IEnumerator)Call(methodName) };
            Engine.routines.Add(r);
            r.Step();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        internal float resumeAt;

        internal void Step()
        {
            if (steps.MoveNext()) resumeAt = Time.time + ((steps.Current as WaitForSeconds)?.seconds ?? 0);
            else Engine.routines.Remove(this);
        }
    }

    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();

        // Start once, then Update, on every active and enabled behaviour; then coroutines whose wait has passed.
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (Behaviour b in StartNew())
                if (b.isActiveAndEnabled) b.Call("Update");
            // A coroutine whose object is inactive only waits here, where Unity stops it; one
            // started in this frame's Updates that yields null steps again in this same frame,
            // where Unity waits for the next.
            foreach (Routine r in routines.ToArray())
                if (r.owner.gameObject.activeSelf && Time.time >= r.resumeAt) r.Step();
            // What this frame made starts before the next input, as in Unity.
            StartNew();
            Time.frameCount++;
        }

        static Behaviour[] StartNew()
        {
            Behaviour[] live = scene.ToArray().SelectMany(g => g.components).OfType<Behaviour>().ToArray();
            foreach (Behaviour b in live)
                if (b.isActiveAndEnabled && !b.started) { b.started = true; b.Call("Start"); }
            return live;
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; }

        public static void LoadLevel(string name)
        {
            Engine.scene.Clear();
            Engine.routines.Clear();
            loadedLevelName = name;
        }
    }
}
