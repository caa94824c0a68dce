// Stand-in for the Unity engine: the frame driver that plays the engine's player loop.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static List<MonoBehaviour> m_Behaviours = new List<MonoBehaviour>();
        static HashSet<MonoBehaviour> m_Started = new HashSet<MonoBehaviour>();
        internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> m_Coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        internal static void Add(MonoBehaviour behaviour)
        {
            if (null != behaviour)
            {
                m_Behaviours.Add(behaviour);
            }
        }

        internal static void Remove(MonoBehaviour behaviour)
        {
            m_Behaviours.Remove(behaviour);
            m_Coroutines.RemoveAll(routine => routine.Key == behaviour);
        }

        /// <summary>
        /// One frame: Awake and Start once for each new behaviour, Update on every live one, then
        /// the running coroutines are resumed.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour behaviour in m_Behaviours.ToArray())
            {
                if (m_Started.Add(behaviour))
                {
                    // Awake is deferred here to the next RunFrame, unlike Unity, which calls it as
                    // soon as the component is added.
                    Call(behaviour, "Awake");
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in m_Behaviours.ToArray())
            {
                if (m_Behaviours.Contains(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in m_Coroutines.ToArray())
            {
                // The yielded value is never read, so every yield waits one frame, unlike Unity,
                // which honours WaitForSeconds.
                if (m_Coroutines.Contains(routine) && !routine.Value.MoveNext())
                {
                    m_Coroutines.Remove(routine);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (null != info)
            {
                info.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }
    }
}
