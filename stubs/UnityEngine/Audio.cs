// Part of the engine stand-in: a sound source that keeps its play state; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1;
        bool playing;
        float started;

        // A source that does not loop stops once its clip has played at its pitch, in scaled time.
        public bool isPlaying =>
            playing && clip != null && (loop || (Time.time - started) * Mathf.Abs(pitch) < clip.length);
        public void Play() { playing = true; started = Time.time; }
        public void Stop() => playing = false;
    }
}
