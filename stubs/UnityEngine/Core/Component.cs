// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here).
using System;
using System.Collections;
using System.Linq;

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
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.StartRoutine(this, routine, null);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in PlayerLoop.routines.Where(c => ReferenceEquals(c.owner, this) && c.root == routine)) c.done = true;
        }

        public void StopAllCoroutines() { PlayerLoop.StopRoutines(this, false); }

        public void Invoke(string methodName, float time) { PlayerLoop.StartRoutine(this, Invoker(methodName, time, -1), methodName); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            PlayerLoop.StartRoutine(this, Invoker(methodName, time, repeatRate), methodName);
        }

        public void CancelInvoke() { PlayerLoop.StopRoutines(this, true); }

        public void CancelInvoke(string methodName)
        {
            foreach (var c in PlayerLoop.routines.Where(c => ReferenceEquals(c.owner, this) && c.invoke == methodName)) c.done = true;
        }

        IEnumerator Invoker(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                PlayerLoop.Send(this, methodName);
                if (repeatRate < 0) yield break;
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public static void print(object message) { Debug.Log(message); }
    }
}
