// Stand-in for the Unity engine (not the engine itself): no sound is made; a source plays its
// clip for the clip's length in game time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        private float _playedAt = float.NegativeInfinity;

        public bool isPlaying => clip != null && Time.time - _playedAt < clip.length;

        public void Play() => _playedAt = Time.time;
    }
}
