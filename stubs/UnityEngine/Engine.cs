// Stand-in for the Unity engine, not part of the game: the frame loop that the host steps, the
// messages sent to scripts, destruction at the end of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> destructions = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static int frame;

        /// <summary>
        /// Runs one frame: the pending Starts, the Updates, the coroutines, then the frame's
        /// destructions, and advances Time.time by Time.deltaTime.
        /// </summary>
        public static void Step()
        {
            SceneManager.LoadPending();
            Input.BeginFrame();
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (behaviours[i].live && !behaviours[i].started)
                {
                    behaviours[i].started = true;
                    Send(behaviours[i], "Start");
                }
            }
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                if (behaviours[i].live && behaviours[i].started)
                {
                    Send(behaviours[i], "Update");
                }
            }
            for (int i = 0; i < coroutines.Count; i++)
            {
                coroutines[i].Tick();
            }
            coroutines.RemoveAll(c => c.finished);
            foreach (var due in destructions.FindAll(d => d.time <= Time.time))
            {
                destructions.Remove(due);
                DestroyNow(due.target);
            }
            Input.EndFrame();
            frame++;
            Time.time = frame * Time.deltaTime;
        }

        public static void Run(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
            {
                Step();
            }
        }

        /// <summary>
        /// Clears the world between tests: no objects, time and input back to zero.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destructions.Clear();
            frame = 0;
            Time.time = 0;
            Input.Reset();
            SceneManager.Reset();
        }

        /// <summary>
        /// Calls the message's most derived parameterless declaration, private ones included.
        /// </summary>
        internal static void Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[key] = method;
            }
            // A Start that returns IEnumerator is only invoked here, so its body never runs; Unity
            // runs such a Start as a coroutine.
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Brings the behaviours of an object and its children in line with their activity:
        /// Awake once the object is active, OnEnable and OnDisable as they go on and off.
        /// </summary>
        internal static void Refresh(GameObject gameObject)
        {
            bool active = !gameObject.destroyed && gameObject.activeInHierarchy;
            foreach (var component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour)
                {
                    if (active && !behaviour.awake)
                    {
                        behaviour.awake = true;
                        Send(behaviour, "Awake");
                    }
                    bool live = active && behaviour.enabled;
                    if (live != behaviour.live)
                    {
                        behaviour.live = live;
                        Send(behaviour, live ? "OnEnable" : "OnDisable");
                    }
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                Refresh(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void Destroy(Object target, float delay)
        {
            destructions.Add((target, Time.time + delay));
        }

        internal static void DestroyNow(Object target)
        {
            // Only GameObjects can be destroyed here: a Component target fails this cast, whereas
            // Unity's Destroy removes just that component.
            var gameObject = (GameObject)target;
            if (gameObject.destroyed)
            {
                return;
            }
            var tree = Tree(gameObject);
            tree.ForEach(g => g.destroyed = true);
            // Live behaviours get OnDisable from this refresh, but OnDestroy is never sent, unlike
            // in Unity.
            Refresh(gameObject);
            foreach (var g in tree)
            {
                objects.Remove(g);
                foreach (var component in g.components)
                {
                    component.destroyed = true;
                    behaviours.Remove(component as Behaviour);
                }
            }
            gameObject.transform.SetParent(null);
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var tree = new List<GameObject> { root };
            foreach (Transform child in root.transform)
            {
                tree.AddRange(Tree(child.gameObject));
            }
            return tree;
        }

        internal static GameObject[] Roots()
        {
            return objects.FindAll(g => g.transform.parent is null).ToArray();
        }
    }
}
