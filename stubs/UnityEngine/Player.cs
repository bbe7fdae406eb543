// A plain stand-in for the Unity engine: the player that holds the scene, sends the scripts their
// messages and runs the frames. Frame, Clear, Click, Type and Drawn are for the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<GameObject> destroyed = new List<GameObject>();
        static bool inFrame;

        /// <summary>
        /// What the last OnGUI pass drew, a line a GUI call.
        /// </summary>
        public static List<string> Drawn { get; internal set; } = new List<string>();

        public static void Frame(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                inFrame = true;
                foreach (MonoBehaviour behaviour in Snapshot().Where(b => b.pending).ToList())
                {
                    behaviour.pending = false;
                    Wake(behaviour);
                }
                foreach (MonoBehaviour behaviour in Snapshot()) Refresh(behaviour);
                Network.Poll();
                foreach (MonoBehaviour behaviour in Snapshot()) Run(behaviour, null);
                foreach (MonoBehaviour behaviour in Snapshot()) Run(behaviour, "FixedUpdate");
                Physics.Step();
                foreach (MonoBehaviour behaviour in Snapshot()) Run(behaviour, "Update");
                GUI.BeginPass();
                foreach (MonoBehaviour behaviour in Snapshot()) Run(behaviour, "OnGUI");
                GUI.EndPass();
                foreach (GameObject gameObject in destroyed.ToList()) Remove(gameObject);
                destroyed.Clear();
                inFrame = false;
                Time.time += Time.deltaTime;
            }
        }

        public static void Clear()
        {
            objects.Clear();
            behaviours.Clear();
            destroyed.Clear();
            Time.time = 0;
            Application.Reset();
            Input.touches = new Touch[0];
            GUI.Reset();
            Network.Reset();
            Physics.Reset();
        }

        public static void Click(float x, float y)
        {
            GUI.click = new Vector2(x, y);
        }

        public static void Type(string text)
        {
            GUI.keys += text;
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            behaviour.pending = true;
            behaviour.awake = behaviour.live = behaviour.started = false;
            behaviours.Add(behaviour);
        }

        /// <summary>
        /// What a script adds during a frame wakes at once; what the host adds, at the next frame.
        /// </summary>
        internal static void WakeNow(GameObject gameObject)
        {
            if (!inFrame) return;
            foreach (MonoBehaviour behaviour in gameObject.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                behaviour.pending = false;
            }
            Refresh(gameObject);
        }

        internal static void Refresh(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                Refresh(behaviour);
            }
        }

        /// <summary>
        /// Awake the first time the object is active; false while it has not woken.
        /// </summary>
        static bool Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awake) return true;
            if (!behaviour.gameObject.activeInHierarchy) return false;
            behaviour.awake = true;
            Send(behaviour, "Awake");
            return true;
        }

        /// <summary>
        /// Awake first, then OnEnable or OnDisable as the script turns live.
        /// </summary>
        internal static void Refresh(MonoBehaviour behaviour)
        {
            if (behaviour.pending || behaviour.gameObject.destroyed || !Wake(behaviour)) return;
            bool live = behaviour.gameObject.activeInHierarchy && behaviour.enabled;
            if (live != behaviour.live)
            {
                behaviour.live = live;
                Send(behaviour, live ? "OnEnable" : "OnDisable");
            }
        }

        internal static void Destroy(GameObject gameObject)
        {
            destroyed.Add(gameObject);
        }

        static void Remove(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.transform.GetComponentsInChildren<MonoBehaviour>())
            {
                if (behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, "OnDisable");
                }
                behaviours.Remove(behaviour);
            }
            foreach (Transform transform in gameObject.transform.GetComponentsInChildren<Transform>())
            {
                transform.gameObject.destroyed = true;
                objects.Remove(transform.gameObject);
            }
            gameObject.transform.parent = null;
        }

        static List<MonoBehaviour> Snapshot()
        {
            return behaviours.ToList();
        }

        /// <summary>
        /// Start once, before the first FixedUpdate or Update, then the message, to a live script.
        /// </summary>
        static void Run(MonoBehaviour behaviour, string message)
        {
            if (!behaviour.live) return;
            if (!behaviour.started)
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            if (message != null && behaviour.live) Send(behaviour, message);
        }

        internal static void SendToObject(GameObject gameObject, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.live) Send(behaviour, message, argument);
            }
        }

        internal static void Broadcast(string message)
        {
            foreach (MonoBehaviour behaviour in Snapshot())
            {
                if (behaviour.live) Send(behaviour, message);
            }
        }

        /// <summary>
        /// The method of that name, public or not, on the script's class or the nearest base class.
        /// </summary>
        internal static MethodInfo Find(Type type, string message)
        {
            MethodInfo method = null;
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            }
            return method;
        }

        /// <summary>
        /// As the player does, an exception in a script is logged and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message, object argument = null)
        {
            MethodInfo method = Find(behaviour.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }
}
