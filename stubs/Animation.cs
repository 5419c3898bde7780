// Stand-in for Unity's animation and particle types (Animator, RuntimeAnimatorController,
// AnimatorOverrideController, AnimationClip, ParticleSystem with its emission module): state holders,
// nothing is animated or emitted (Unity cannot run here).
using System;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        private readonly float clipLength;

        internal AnimationClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length { get { return clipLength; } }
    }

    public class RuntimeAnimatorController : Object
    {
        private readonly AnimationClip[] clips;

        internal RuntimeAnimatorController(string name, AnimationClip[] clips)
        {
            this.name = name;
            this.clips = clips;
        }

        public AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } }
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        internal AnimatorOverrideController(string name, AnimationClip[] clips) : base(name, clips)
        {
        }
    }

    public sealed class Animator : Behaviour
    {
        [SerializeField]
        private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; }
        }

        /// <summary>
        /// Does nothing in this stub; in Unity it sets the named trigger parameter so the
        /// controller can take a transition.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void SetTime(double time)
        {
        }
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0
    }

    /// <summary>The renderer Unity attaches to every particle system.</summary>
    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private bool m_EmissionEnabled = true;
        [SerializeField]
        private MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>
        /// Empty in this stub, so nothing is emitted; in Unity Play starts the system and its
        /// emission.
        /// </summary>
        public void Play()
        {
        }

        /// <summary>A view on the system: its properties read and write the system's state.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.m_EmissionEnabled; }
                set { system.m_EmissionEnabled = value; }
            }

            [Obsolete("rate property is deprecated. Use rateOverTime or rateOverDistance instead.")]
            public MinMaxCurve rate
            {
                get { return system.m_Rate; }
                set { system.m_Rate = value; }
            }
        }

        public struct MinMaxCurve
        {
            private ParticleSystemCurveMode m_Mode;
            private float m_ConstantMin;
            private float m_ConstantMax;

            public MinMaxCurve(float constant)
            {
                m_Mode = ParticleSystemCurveMode.Constant;
                m_ConstantMin = 0f;
                m_ConstantMax = constant;
            }

            public ParticleSystemCurveMode mode
            {
                get { return m_Mode; }
                set { m_Mode = value; }
            }

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }
        }
    }
}
