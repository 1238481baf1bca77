// Stand-in for the Unity engine (not the engine itself): the frame loop that the start and the
// tests call, sending Awake, Start, Update and OnValidate as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// The fixed frame step, 60 frames a second.
        /// </summary>
        private const float FrameStep = 1 / 60f;

        internal static readonly List<MonoBehaviour> Pending = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _awake = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();

        /// <summary>
        /// Unloads every object and restarts time, as loading a new scene does.
        /// </summary>
        public static void Reset()
        {
            GameObject.Live.Clear();
            Pending.Clear();
            _awake.Clear();
            _started.Clear();
            Time.timeScale = 1;
            Time.time = 0;
            Time.frameCount = 0;
        }

        /// <summary>
        /// Runs one frame with the given keys pressed: Awake for every component added since the
        /// last frame, then Start once before each behaviour's first Update, then Update.
        /// </summary>
        public static void Frame(params KeyCode[] pressed)
        {
            Input.Pressed = pressed;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            while (Pending.Count > 0)
            {
                MonoBehaviour behaviour = Pending[0];
                Pending.RemoveAt(0);
                _awake.Add(behaviour);
                Send(behaviour, "Awake");
            }
            _awake.RemoveAll(b => b.gameObject.destroyed);
            foreach (MonoBehaviour behaviour in Live())
            {
                if (_started.Add(behaviour))
                    Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in Live().Where(_started.Contains))
                Send(behaviour, "Update");
        }

        /// <summary>
        /// Sends OnValidate to every behaviour, as the editor does after an inspector change.
        /// </summary>
        public static void Validate()
        {
            foreach (MonoBehaviour behaviour in Live())
                Send(behaviour, "OnValidate");
        }

        private static List<MonoBehaviour> Live() =>
            _awake.Where(b => b.gameObject.IsLive).ToList();

        private static void Send(MonoBehaviour behaviour, string message)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                // As in Unity, one behaviour's exception is logged and the frame goes on.
                Debug.Log(e.InnerException);
            }
        }
    }
}
