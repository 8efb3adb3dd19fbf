// Stands in for the framework's engine hub (CodeWriter.Unity.Engine): a hidden MonoBehaviour that hosts coroutines, runs timers and raises the application signals.
using System.Collections;
using CodeWriter.Async;
using CodeWriter.Signals;
using UnityEngine;

namespace CodeWriter.Unity
{
    public static class Engine
    {
        static EngineBehaviour s_behaviour;

        public static readonly Signal applicationQuit = new Signal();
        public static readonly Signal applicationPause = new Signal();
        public static readonly Signal lateUpdate = new Signal();

        static EngineBehaviour behaviour
        {
            get
            {
                if (s_behaviour == null)
                {
                    var go = new GameObject("[Engine]");
                    Object.DontDestroyOnLoad(go);
                    s_behaviour = go.AddComponent<EngineBehaviour>();
                }
                return s_behaviour;
            }
        }

        internal static float time
        {
            get { return behaviour != null ? Time.time : 0; }
        }

        public static Coroutine StartCoroutine(IEnumerator routine)
        {
            return behaviour.StartCoroutine(routine);
        }

        class EngineBehaviour : MonoBehaviour
        {
            void Update()
            {
                Timer.Tick(Time.time);
            }

            void LateUpdate()
            {
                lateUpdate.Invoke();
            }

            void OnApplicationPause(bool pause)
            {
                applicationPause.Invoke(pause);
            }

            void OnApplicationQuit()
            {
                applicationQuit.Invoke();
            }
        }
    }
}
