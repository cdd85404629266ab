// Stand-in for Unity's Component, Behaviour and MonoBehaviour: lifecycle state, coroutines and Invoke.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        readonly GameObject go;
        protected Component() { go = GameObject.constructing; }

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        /// <summary>
        /// Any string is compared as is here; Unity reports an error for a tag not defined in the
        /// Tags and Layers settings.
        /// </summary>
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool enabled0 = true, awoken, running, started;

        public bool enabled
        {
            get => enabled0;
            set
            {
                if (enabled0 == value) return;
                enabled0 = value;
                if (Engine.Suspended || destroyed || !gameObject.live) return;
                if (value) Activate(); else Deactivate();
            }
        }
        public bool isActiveAndEnabled => enabled0 && !destroyed && gameObject.ShouldBeLive;

        // Awake once, then OnEnable if enabled; idempotent.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
            }
            if (enabled0 && !running && !destroyed && gameObject.live)
            {
                running = true;
                Engine.Call(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (!running) return;
            running = false;
            Engine.Call(this, "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || gameObject.isPrefab || destroyed)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);

        /// <summary>
        /// A method name the script does not declare is silently skipped when due in this stub;
        /// Unity logs an error that the method couldn't be called.
        /// </summary>
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
