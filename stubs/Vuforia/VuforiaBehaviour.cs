// Stand-in for Vuforia's VuforiaBehaviour on the AR camera: starts the camera and fires the started callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaBehaviour : MonoBehaviour
    {
        static VuforiaBehaviour sInstance;

        // Found in the scene when asked for before its Awake, as Vuforia does.
        public static VuforiaBehaviour Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = FindObjectOfType<VuforiaBehaviour>();
                }
                return sInstance;
            }
        }

        public CameraDevice.CameraDirection currentCameraDirection = CameraDevice.CameraDirection.CAMERA_BACK;

        readonly List<Action> mPendingCallbacks = new List<Action>();
        bool mStarted;

        void Awake()
        {
            sInstance = this;
        }

        void Start()
        {
            var camera = CameraDevice.Instance;
            camera.Init(CameraDevice.CameraDirection.CAMERA_BACK);
            camera.Start();
            currentCameraDirection = camera.GetCameraDirection();
            mStarted = true;
        }

        // Callbacks fire from the first Update on, after every script's Start, as the camera is up by then.
        void Update()
        {
            FirePending();
        }

        // Leaving the scene shuts the camera down, so the next AR camera starts it afresh.
        void OnDestroy()
        {
            if (mStarted)
            {
                CameraDevice.Instance.Stop();
                CameraDevice.Instance.Deinit();
            }
            if (ReferenceEquals(sInstance, this))
            {
                sInstance = null;
            }
        }

        // Callbacks registered once running fire on the next frame.
        public void RegisterVuforiaStartedCallback(Action callback)
        {
            if (callback != null)
            {
                mPendingCallbacks.Add(callback);
            }
        }

        void FirePending()
        {
            if (!mStarted || mPendingCallbacks.Count == 0)
            {
                return;
            }
            var callbacks = mPendingCallbacks.ToArray();
            mPendingCallbacks.Clear();
            foreach (var callback in callbacks)
            {
                callback();
            }
        }

        internal static void ResetInstance()
        {
            sInstance = null;
        }
    }
}
