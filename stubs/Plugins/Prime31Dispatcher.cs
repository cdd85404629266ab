// Stand-in for the hidden Prime31 manager object that delivers the plugins' events on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    internal class Prime31Dispatcher : MonoBehaviour
    {
        static Prime31Dispatcher sInstance;
        readonly List<Action> mQueue = new List<Action>();

        // Runs the action during the next engine frame; the object is re-created when it was destroyed.
        internal static void Post(Action action)
        {
            if (sInstance == null)
            {
                var go = new GameObject("prime[31]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                sInstance = go.AddComponent<Prime31Dispatcher>();
            }
            sInstance.mQueue.Add(action);
        }

        void Update()
        {
            var actions = mQueue.ToArray();
            mQueue.Clear();
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
