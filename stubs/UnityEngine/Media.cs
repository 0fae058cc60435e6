// Stand-in of the Unity engine (not the real one): timed animation clips, the animator, audio sources that
// only remember what they were asked to play, and an orthographic camera.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1;
    }

    public class AnimationState
    {
        public float speed = 1, time, length;
        internal bool playing;
        internal AnimationState Copy() => (AnimationState)MemberwiseClone();
    }

    public enum PlayMode { StopSameLayer, StopAll }

    /// <summary>A clip plays once: its time moves by deltaTime × speed until it leaves 0..length.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;

        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { length = clip.length };
            this.clip ??= clip;
        }

        public bool Play() => clip is not null && Play(clip.name);
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        /// <summary>Every clip shares one layer, so both modes stop the others; a playing clip does not rewind.</summary>
        public bool Play(string animation, PlayMode mode)
        {
            if (!states.TryGetValue(animation, out AnimationState s))
                return false;
            foreach (AnimationState other in states.Values)
                if (other != s)
                    other.playing = false;
            Blend(animation);
            return true;
        }

        /// <summary>Plays the clip as Play does, but leaves the others playing.</summary>
        public void Blend(string animation)
        {
            if (!states.TryGetValue(animation, out AnimationState s))
                return;
            if (!s.playing)
                s.time = s.speed < 0 ? s.length : 0;
            s.playing = true;
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values)
                s.playing = false;
        }

        public bool IsPlaying(string name) => states.TryGetValue(name, out AnimationState s) && s.playing;
        public IEnumerable<string> playing => states.Where(p => p.Value.playing).Select(p => p.Key).ToList();

        internal void Step(float deltaTime)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing))
            {
                s.time += deltaTime * s.speed;
                s.playing = s.time >= 0 && s.time <= s.length;
            }
        }

        internal override void OnCopy() => states = states.ToDictionary(p => p.Key, p => p.Value.Copy());
    }

    /// <summary>Remembers its parameters and the state it was told to play.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string state;
        public void SetFloat(string name, float value) => floats[name] = value;
        public void Play(string stateName) => state = stateName;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>No sound: it remembers what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public List<AudioClip> oneShots = new List<AudioClip>();
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
        internal override void OnCopy() => oneShots = new List<AudioClip>(oneShots);
    }

    /// <summary>Orthographic, 1280×720 pixels, the screen's centre at the camera.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize / 360;
            return transform.position + transform.rotation * new Vector3((position.x - 640) * unitsPerPixel, (position.y - 360) * unitsPerPixel, position.z);
        }
    }
}
