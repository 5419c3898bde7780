// Stand-in for Unity's AudioClip and AudioSource: no sound is made; a source reports isPlaying from
// Play (or its Awake, when playOnAwake is set) until Stop/Pause, or until its clip's length has passed
// when it does not loop (Unity cannot run here).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private readonly float clipLength;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            clipLength = length;
        }

        public float length { get { return clipLength; } }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private bool m_Loop;
        [SerializeField]
        private bool m_PlayOnAwake = true;
        private bool playing;
        private double startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                if (value != m_Clip)
                    playing = false;
                m_Clip = value;
            }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = System.Math.Clamp(value, 0f, 1f); }
        }

        public bool loop
        {
            get { return m_Loop; }
            set { m_Loop = value; }
        }

        public bool playOnAwake
        {
            get { return m_PlayOnAwake; }
            set { m_PlayOnAwake = value; }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || m_Clip == null)
                    return false;
                return m_Loop || Time.timeValue - startTime < m_Clip.length;
            }
        }

        public void Play()
        {
            playing = m_Clip != null;
            startTime = Time.timeValue;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
