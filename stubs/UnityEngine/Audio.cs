// Stand-in for the engine's audio: clips hold samples (OGG read through NVorbis); sources play them in real time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        float[] data;
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : samples / (float)frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>A clip from an OGG Vorbis file's bytes, through NVorbis; null (the error logged) for any other file.</summary>
        internal static AudioClip Decode(string name, byte[] bytes, string extension)
        {
            try
            {
                if (extension.ToLowerInvariant() == ".ogg")
                {
                    using (var vorbis = new NVorbis.VorbisReader(new MemoryStream(bytes), true))
                    {
                        var samples = new List<float>();
                        var buffer = new float[4096];
                        int n;
                        while ((n = vorbis.ReadSamples(buffer, 0, buffer.Length)) > 0) samples.AddRange(buffer.Take(n));
                        var clip = Create(name, samples.Count / vorbis.Channels, vorbis.Channels, vorbis.SampleRate, false);
                        clip.data = samples.ToArray();
                        return clip;
                    }
                }
                throw new InvalidDataException("not an OGG Vorbis file");
            }
            catch (Exception e)
            {
                Debug.LogError("Audio '" + name + "' could not be decoded: " + e.Message);
                return null;
            }
        }
    }

    public static class AudioListener { public static float volume = 1f; }

    public static class AudioSettings { public static double dspTime => Engine.RealTime; }

    /// <summary>Plays its clip in real (unscaled) time times pitch; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> playing = new List<AudioSource>();
        readonly List<float> oneShots = new List<float>();
        double position;
        bool isPlayingClip;
        AudioClip clipField;
        public AudioClip clip { get => clipField; set { clipField = value; isPlayingClip = false; position = 0; } }
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        public bool isPlaying => isPlayingClip || oneShots.Count > 0;
        public float time
        {
            get => (float)position;
            set { if (clip != null) position = Math.Max(0, Math.Min(value, clip.length)); }
        }
        public int timeSamples => clip == null ? 0 : (int)(position * clip.frequency);

        /// <summary>Playing again restarts the clip; a stopped source starts from its time.</summary>
        public void Play()
        {
            if (clip == null) return;
            if (isPlayingClip || position >= clip.length) position = 0;
            isPlayingClip = true;
            if (!playing.Contains(this)) playing.Add(this);
        }
        /// <summary>
        /// The requested DSP time is ignored and playback starts at once, whereas Unity starts the
        /// source when the audio clock reaches dspTime.
        /// </summary>
        public void PlayScheduled(double dspTime) => Play();
        public void Stop() { isPlayingClip = false; position = 0; oneShots.Clear(); }
        /// <summary>
        /// volumeScale is ignored here, unlike Unity. Only the clip's length is kept, to time how
        /// long the source counts as playing.
        /// </summary>
        public void PlayOneShot(AudioClip c, float volumeScale = 1f)
        {
            if (c == null) return;
            oneShots.Add(c.length);
            if (!playing.Contains(this)) playing.Add(this);
        }

        internal static void Advance(float dt)
        {
            foreach (AudioSource s in playing.ToList())
            {
                if (s.destroyed) { playing.Remove(s); continue; }
                for (int i = s.oneShots.Count - 1; i >= 0; i--) if ((s.oneShots[i] -= dt) <= 0) s.oneShots.RemoveAt(i);
                if (s.isPlayingClip && s.clip != null)
                {
                    s.position += dt * s.pitch;
                    if (s.position >= s.clip.length)
                    {
                        if (s.loop && s.clip.length > 0) s.position %= s.clip.length;
                        else { s.isPlayingClip = false; s.position = 0; }
                    }
                }
                if (!s.isPlaying) playing.Remove(s);
            }
        }
    }
}
