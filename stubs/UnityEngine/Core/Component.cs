// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.transform;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public Component GetComponent(string type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        // Life-cycle state: Awake called, OnEnable called (and not yet OnDisable), Start called.
        internal bool awoken, onState, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (!(gameObject is null)) PlayerLoop.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled => onState;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Only the IEnumerator overload exists here; Unity also starts coroutines by method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartRoutine(this, routine);
        }

        public void StopAllCoroutines() { PlayerLoop.StopRoutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }
}
