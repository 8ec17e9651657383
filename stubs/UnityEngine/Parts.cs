// A stand-in for the Unity engine, which can't run here: navigation on a flat ground, saved ints
// kept in memory, the console log, and plain parts with nothing to draw or animate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // The whole ground is walkable: the agent goes straight to its destination.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3? destination;
        bool stopped;

        public bool isOnNavMesh => true;
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }

        void Update()
        {
            if (stopped || destination == null) return;
            Vector3 d = destination.Value - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = d.magnitude <= step ? destination.Value : transform.position + d.normalized * step;
        }
    }

    // Nothing is animated here.
    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
        public void SetBool(string name, bool value) { }
    }

    public class Animation : Behaviour { }
    public class Canvas : Behaviour { }
    public class Material : Object { }
    public class SkinnedMeshRenderer : Component { }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static bool HasKey(string key) => ints.ContainsKey(key);
        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("error: " + message); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
