// Stand-in for the Spine runtime (an older spine-unity, as the game's scripts use it): skeleton
// data that the host fills, animation tracks advanced by SkeletonAnimation, the Complete event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.SkeletonData skeletonData = new Spine.SkeletonData();
    public float timeScale = 1f;
    [NonSerialized] private Spine.Skeleton _skeleton;
    [NonSerialized] private Spine.AnimationState _state;

    public Spine.Skeleton skeleton { get { return _skeleton ?? (_skeleton = new Spine.Skeleton { data = skeletonData }); } }
    public Spine.AnimationState state { get { return _state ?? (_state = new Spine.AnimationState(skeletonData)); } }

    /// <summary>
    /// Only advances the tracks and raises Complete; nothing is applied to the skeleton, whereas
    /// spine-unity's SkeletonAnimation also applies the state to its skeleton each frame.
    /// </summary>
    private void Update() { state.Update(Time.deltaTime * timeScale); }
}

[AttributeUsage(AttributeTargets.Field)]
public class SpineAnimation : Attribute
{
    public string dataField;

    public SpineAnimation(string startsWith = "", string dataField = "") { this.dataField = dataField; }
}

namespace Spine.Unity
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineSkin : Attribute
    {
        public SpineSkin(string startsWith = "", string dataField = "") { }
    }
}

namespace Spine
{
    public class Animation
    {
        public readonly string Name;
        public float duration;

        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public float Duration { get { return duration; } }
    }

    public class SkeletonData
    {
        public List<Animation> animations = new List<Animation>();
        public List<string> skins = new List<string>();

        public Animation FindAnimation(string animationName) { return animations.Find(a => a.Name == animationName); }
    }

    public class Skeleton
    {
        public SkeletonData data;
        public float r = 1f, g = 1f, b = 1f, a = 1f;
        public string Skin;

        public float A { get { return a; } set { a = value; } }

        public void SetColor(Color color)
        {
            r = color.r;
            g = color.g;
            b = color.b;
            a = color.a;
        }

        public void SetSkin(string skinName)
        {
            if (!data.skins.Contains(skinName))
                throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            Skin = skinName;
        }
    }

    public class TrackEntry
    {
        public Animation Animation;
        public bool Loop;
        internal float time, delay;
        internal int completes;
        internal TrackEntry next;
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event CompleteDelegate Complete;
        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { _data = data; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < _tracks.Count ? _tracks[trackIndex] : null; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = Entry(animationName, loop);
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            _tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
                return SetAnimation(trackIndex, animationName, loop);
            while (last.next != null)
                last = last.next;
            last.next = Entry(animationName, loop);
            last.next.delay = delay;
            return last.next;
        }

        /// <summary>
        /// Empties the slot without raising any End event, whereas Spine's ClearTrack reports the
        /// track's end to listeners.
        /// </summary>
        public void ClearTrack(int trackIndex)
        {
            if (trackIndex < _tracks.Count)
                _tracks[trackIndex] = null;
        }

        private TrackEntry Entry(string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName);
            if (animation == null)
                throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return new TrackEntry { Animation = animation, Loop = loop };
        }

        // Each pass over an animation's end raises Complete; a queued entry then takes over.
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (entry == null)
                    continue;
                entry.time += delta;
                float duration = entry.Animation.duration;
                int passes = duration > 0f ? (int)(entry.time / duration) : 1;
                while (entry.completes < (entry.Loop ? passes : Math.Min(passes, 1)))
                {
                    entry.completes++;
                    Complete?.Invoke(this, i, entry.completes);
                }
                TrackEntry next = entry.next;
                if (next != null && _tracks[i] == entry && entry.time >= (next.delay > 0f ? next.delay : duration + next.delay))
                    _tracks[i] = next;
            }
        }
    }
}
