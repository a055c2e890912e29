// Stand-in for Unity's audio mixer: exposed floats and the snapshot last transitioned to, as plain state.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public AudioMixerSnapshot snapshot;
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and true is returned; Unity returns false for unexposed names.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            _floats[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return _floats.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer;

        public void TransitionTo(float timeToReach) { audioMixer.snapshot = this; }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
