// Stand-in for FMOD Studio's Unity integration (FMODUnity.RuntimeManager): playing an event prints its path
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            Debug.Log("FMOD " + path);
        }

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(path);
        }

        public static FMOD.Studio.Bus GetBus(string path)
        {
            return new FMOD.Studio.Bus();
        }
    }
}
