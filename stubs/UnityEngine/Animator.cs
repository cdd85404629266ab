// Stand-in for Unity's Animator and Animation: no animation runs; the animator records fired triggers and reports the clip the host says it is playing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
    }

    public struct AnimatorClipInfo
    {
        internal AnimatorClipInfo(AnimationClip clip)
        {
            this.clip = clip;
        }

        public AnimationClip clip { get; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] private string m_CurrentClip;
        [NonSerialized] private List<string> m_FiredTriggers;
        [NonSerialized] private AnimationClip m_Clip;

        // Stand-in state: name of the clip being played (null or empty: none).
        public string CurrentClip
        {
            get => m_CurrentClip;
            set => m_CurrentClip = value;
        }

        // Stand-in state: every SetTrigger name, in order.
        public List<string> FiredTriggers => m_FiredTriggers ??= new List<string>();

        public void SetTrigger(string name) => FiredTriggers.Add(name);

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (string.IsNullOrEmpty(m_CurrentClip))
            {
                return Array.Empty<AnimatorClipInfo>();
            }
            if (m_Clip == null || m_Clip.name != m_CurrentClip)
            {
                m_Clip = new AnimationClip { name = m_CurrentClip };
            }
            return new[] { new AnimatorClipInfo(m_Clip) };
        }
    }

    public class Animation : Behaviour
    {
    }
}
