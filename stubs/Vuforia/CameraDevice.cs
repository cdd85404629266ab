// Stand-in for the Vuforia camera device: keeps direction, torch and started state.
using System;

namespace Vuforia
{
    public class CameraDevice
    {
        public enum CameraDirection
        {
            CAMERA_BACK,
            CAMERA_FRONT
        }

        public enum FocusMode
        {
            FOCUS_MODE_CONTINUOUSAUTO
        }

        static CameraDevice sInstance;

        public static CameraDevice Instance
        {
            get { return sInstance ?? (sInstance = new CameraDevice()); }
        }

        CameraDirection mDirection = CameraDirection.CAMERA_BACK;

        // Stand-in only: state readable by the host and tests.
        public bool IsInitialized { get; private set; }
        public bool IsStarted { get; private set; }
        public bool TorchOn { get; private set; }

        public bool Init(CameraDirection direction)
        {
            if (IsInitialized)
            {
                return false;
            }
            if (direction != mDirection)
            {
                Console.WriteLine("[Camera] direction " + direction);
            }
            mDirection = direction;
            IsInitialized = true;
            return true;
        }

        public bool Deinit()
        {
            if (!IsInitialized)
            {
                return false;
            }
            Stop();
            IsInitialized = false;
            return true;
        }

        public bool Start()
        {
            if (!IsInitialized)
            {
                return false;
            }
            IsStarted = true;
            return true;
        }

        // Stopping the camera releases the torch, as on a device.
        public bool Stop()
        {
            if (!IsStarted)
            {
                return false;
            }
            SetTorch(false);
            IsStarted = false;
            return true;
        }

        /// <summary>
        /// Accepts every mode once initialized, whereas Vuforia returns false for a mode the device
        /// does not support.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            if (!IsInitialized)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The torch is always available here once the camera is started, while Vuforia returns
        /// false where the device has no torch.
        /// </summary>
        public bool SetFlashTorchMode(bool on)
        {
            if (!IsStarted)
            {
                return false;
            }
            SetTorch(on);
            return true;
        }

        public CameraDirection GetCameraDirection()
        {
            return mDirection;
        }

        void SetTorch(bool on)
        {
            if (TorchOn != on)
            {
                Console.WriteLine(on ? "[Camera] torch on" : "[Camera] torch off");
            }
            TorchOn = on;
        }

        internal static void Reset()
        {
            sInstance = null;
        }
    }
}
