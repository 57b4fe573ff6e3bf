// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: an audio
// device that plays nothing aloud but keeps each source's sample clock running while it plays.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return samples / (float)frequency; } }

        /// <summary>A silent clip of the given length.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool playOnAwake = true;
        public float panLevel = 1;
        [NonSerialized] private bool _playing;
        [NonSerialized] private int _timeSamples;

        public bool isPlaying { get { return _playing; } }

        public int timeSamples
        {
            get { return _timeSamples; }
            set { _timeSamples = clip ? Mathf.Clamp(value, 0, clip.samples) : 0; }
        }

        public void Play() { _playing = clip; }
        public void Pause() { _playing = false; }

        public void Stop()
        {
            _playing = false;
            _timeSamples = 0;
        }

        internal override void OnAwake()
        {
            if (playOnAwake) Play();
        }

        /// <summary>Advances the clock by one frame of the clip's frequency; at the clip's end it stops.</summary>
        internal override void Tick()
        {
            if (!_playing) return;
            if (!clip) { _playing = false; return; }
            _timeSamples += (int)Math.Round(clip.frequency * Time.deltaTime * pitch);
            if (_timeSamples >= clip.samples) Stop();
        }
    }
}
