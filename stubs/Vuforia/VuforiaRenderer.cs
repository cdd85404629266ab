// Stand-in for the Vuforia renderer: keeps the video background configuration.
namespace Vuforia
{
    public class VuforiaRenderer
    {
        public enum VideoBackgroundReflection
        {
            DEFAULT,
            ON,
            OFF
        }

        public struct VideoBGCfgData
        {
            public VideoBackgroundReflection reflection;
        }

        static VuforiaRenderer sInstance;

        public static VuforiaRenderer Instance
        {
            get { return sInstance ?? (sInstance = new VuforiaRenderer()); }
        }

        VideoBGCfgData mConfig;

        public VideoBGCfgData GetVideoBackgroundConfig()
        {
            return mConfig;
        }

        public void SetVideoBackgroundConfig(VideoBGCfgData config)
        {
            mConfig = config;
        }

        internal static void Reset()
        {
            sInstance = null;
        }
    }
}
