// Stand-in for Unity's Camera: a real perspective ScreenPointToRay from its transform; Render() fills the target texture with a blank grey picture.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float NearClipPlane = 0.3f;

        [SerializeField] private float m_FieldOfView = 60f;
        [SerializeField] private RenderTexture m_TargetTexture;

        public float fieldOfView
        {
            get => m_FieldOfView;
            set => m_FieldOfView = value;
        }

        public RenderTexture targetTexture
        {
            get => m_TargetTexture;
            set => m_TargetTexture = value;
        }

        // The pixel size the camera draws into: its target texture, else the screen.
        private int PixelWidth => m_TargetTexture != null ? m_TargetTexture.width : Screen.width;
        private int PixelHeight => m_TargetTexture != null ? m_TargetTexture.height : Screen.height;

        public float aspect => PixelHeight > 0 ? (float)PixelWidth / PixelHeight : 1f;

        // The first live, enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (var cam in FindObjectsOfType<Camera>())
                {
                    if (cam != null && cam.isActiveAndEnabled && cam.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public void Render()
        {
            var target = m_TargetTexture;
            if (target == null)
            {
                return;
            }
            var px = target.pixels;
            for (int i = 0; i < px.Length; i += 4)
            {
                px[i] = px[i + 1] = px[i + 2] = 128;
                px[i + 3] = 255;
            }
        }

        // Screen pixels from the bottom left; the camera looks along its local +z with a vertical field of view.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float halfH = MathF.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = PixelWidth > 0 ? position.x / PixelWidth * 2f - 1f : 0f;
            float ny = PixelHeight > 0 ? position.y / PixelHeight * 2f - 1f : 0f;
            var t = transform;
            Vector3 dir = t.rotation * new Vector3(nx * halfH * aspect, ny * halfH, 1f);
            return new Ray(t.position + dir * NearClipPlane, dir);
        }
    }
}
