// Stand-in for UnityEngine.AudioSource and AudioClip (engine): play state and volume; no sound output.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f; // settable for the start
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        float vol = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioRolloffMode rolloffMode { get; set; }
        bool playing;
        double startedAt; // real time: a clip that does not loop ends after its length

        public bool isPlaying => playing && clip != null && (loop || (EngineLoop.realTime - startedAt) * System.Math.Abs(pitch) < clip.length);
        public void Play() { playing = clip != null; startedAt = EngineLoop.realTime; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }
}
