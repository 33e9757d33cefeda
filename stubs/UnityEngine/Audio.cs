// Stand-ins for Unity's sound: a clip is only a name, and an AudioSource prints what it would play.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute && clip != null)
                System.Console.WriteLine("sound " + clip.name);
        }
    }
}
