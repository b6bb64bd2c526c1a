// Stand-in for FMOD Studio's API (FMOD.Studio.EventInstance): an event handle; starting prints its path, nothing is heard
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    // A handle: copies share one event, and release invalidates them all.
    public struct EventInstance
    {
        sealed class State
        {
            public string path;
            public bool released;
        }

        readonly State state;

        internal EventInstance(string path)
        {
            state = new State { path = path };
        }

        public bool isValid() { return state != null && !state.released; }

        public RESULT start()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            Debug.Log("FMOD " + state.path);
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode) { return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }

        public RESULT setVolume(float volume) { return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE; }

        public RESULT release()
        {
            if (!isValid()) return RESULT.ERR_INVALID_HANDLE;
            state.released = true;
            return RESULT.OK;
        }
    }

    // A mixer bus; muting it changes nothing that can be heard.
    public struct Bus
    {
        public RESULT setMute(bool mute) { return RESULT.OK; }
    }
}
