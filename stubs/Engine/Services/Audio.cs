// Stand-in for UnityEngine's AudioClip and AudioSource (engine not available here): clips and volumes are kept, no sound is played.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;

        public void Play() { }

        public void Stop() { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }
}
