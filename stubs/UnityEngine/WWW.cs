// Stand-in for Unity's WWW: reads file: URLs at once (done on creation, so `yield return www` resumes straight away); texture and asset bundle come from the bytes.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4,
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private byte[] m_Bytes;
        private Texture2D m_Texture;
        private AssetBundle m_Bundle;

        public WWW(string url)
        {
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(5);
                if (path.StartsWith("//"))
                {
                    path = path.Substring(2);
                }
                try
                {
                    m_Bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    error = "Couldn't open file " + path + ": " + e.Message;
                }
            }
            else
            {
                error = "Unsupported URL (only file: URLs are read here): " + url;
            }
            isDone = true;
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting => !isDone;

        public byte[] bytes => m_Bytes ?? Array.Empty<byte>();

        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

        // Decoded from JPEG or PNG bytes.
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        // The file holds the name of the prefab the bundle carries.
        public AssetBundle assetBundle => m_Bundle ??= new AssetBundle(Resources.Load(text.Trim()));

        public void Dispose()
        {
            m_Bytes = null;
        }
    }

    public class AssetBundle : Object
    {
        internal AssetBundle(Object mainAsset)
        {
            this.mainAsset = mainAsset;
        }

        public Object mainAsset { get; }

        // Loaded assets are shared registered resources here, so unloading keeps them whatever the flag.
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
