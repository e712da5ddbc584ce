// Stand-in for the Spine runtime and its Unity component (Spine, Spine.Unity): animation state and track time only; nothing is drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>The data an animation event was made from (its name).</summary>
    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    /// <summary>An animation event fired while a track plays.</summary>
    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds this entry has played (scaled by the state's and the entry's time scale).</summary>
        public float TrackTime { get; set; }
        public override string ToString() => AnimationName ?? "<none>";
    }

    /// <summary>The tracks of a skeleton's animations. There is no skeleton data here, so Event never fires.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

#pragma warning disable CS0067 // raised by the real runtime from skeleton data, which is not here
        public event TrackEntryEventDelegate Event;
#pragma warning restore CS0067
        public float TimeScale { get; set; } = 1f;
        readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        /// <summary>Starts <paramref name="animationName"/> on the track, replacing what played there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
            _tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Advances every track's time.</summary>
        public void Update(float delta)
        {
            foreach (var entry in _tracks.Values) entry.TrackTime += delta * TimeScale * entry.TimeScale;
        }
    }

    /// <summary>The posed skeleton (no bones or slots needed here).</summary>
    public class Skeleton { }
}

namespace Spine.Unity
{
    /// <summary>Plays a Spine skeleton's animations on a GameObject; the state is made on first use.</summary>
    public class SkeletonAnimation : UnityEngine.MonoBehaviour
    {
        public float timeScale = 1f;
        AnimationState _state;
        Skeleton _skeleton;

        public AnimationState AnimationState => _state ??= new AnimationState();
        public Skeleton Skeleton => _skeleton ??= new Skeleton();

        void Update() => Update(UnityEngine.Time.deltaTime);

        /// <summary>Advances the animation state by deltaTime x timeScale.</summary>
        public virtual void Update(float deltaTime) => AnimationState.Update(deltaTime * timeScale);
    }

    /// <summary>Inspector picker for an animation name; does nothing here.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : Attribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }

    /// <summary>Inspector picker for an event name; does nothing here.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineEvent : Attribute
    {
        public SpineEvent(string startsWith = "", string dataField = "", bool includeNone = true, bool fallbackToTextField = false) { }
    }
}
