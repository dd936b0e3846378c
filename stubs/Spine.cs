// Stands in for the skeletal animation runtime: the renderers keep each track's animation; a one-shot animation completes on the next frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public bool Loop { get; internal set; }
        internal float delay;
        internal int startFrame;

        public event AnimationState.TrackEntryDelegate Complete;

        internal void RaiseComplete()
        {
            Complete?.Invoke(this);
        }
    }

    public class AnimationStateData
    {
        public void SetMix(string fromName, string toName, float duration)
        {
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        public AnimationStateData Data { get; } = new AnimationStateData();

        // Counts engine frames, so a one-shot animation completes in the first Update of a later frame.
        private static int frame;

        static AnimationState()
        {
            Engine.AfterUpdate += delegate { frame++; };
        }

        private class Track
        {
            public TrackEntry current;
            public float waited;
            public readonly Queue<TrackEntry> queue = new Queue<TrackEntry>();
        }

        private readonly SortedDictionary<int, Track> tracks = new SortedDictionary<int, Track>();

        private Track GetTrack(int index)
        {
            Track track;
            if (!tracks.TryGetValue(index, out track))
                tracks[index] = track = new Track();
            return track;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = GetTrack(trackIndex);
            track.queue.Clear();
            track.current = new TrackEntry { Loop = loop, startFrame = frame };
            return track.current;
        }

        // Plays once the animations before it have completed and then the delay (seconds) has passed.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Track track = GetTrack(trackIndex);
            if (track.current == null && track.queue.Count == 0)
                track.waited = 0f;
            var entry = new TrackEntry { Loop = loop, delay = delay };
            track.queue.Enqueue(entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            tracks.Remove(trackIndex);
        }

        internal void Update(float deltaTime)
        {
            foreach (Track track in new List<Track>(tracks.Values))
            {
                TrackEntry entry = track.current;
                if (entry != null && !entry.Loop && frame > entry.startFrame)
                {
                    track.current = null;
                    track.waited = 0f;
                    entry.RaiseComplete();
                    Complete?.Invoke(entry);
                }
                // A Complete handler may have set or cleared the track.
                if (track.current == null && track.queue.Count > 0 && tracks.ContainsValue(track))
                {
                    track.waited += deltaTime;
                    if (track.waited >= track.queue.Peek().delay)
                    {
                        track.current = track.queue.Dequeue();
                        track.current.startFrame = frame;
                    }
                }
            }
        }
    }
}

namespace Spine.Unity
{
    /// <summary>
    /// What the UI and world renderers share: the animation state their Update advances.
    /// </summary>
    public abstract class SkeletonRendererBase : MonoBehaviour
    {
        private Spine.AnimationState state;

        public Spine.AnimationState AnimationState
        {
            get { return state ?? (state = new Spine.AnimationState()); }
        }

        void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }

    public class SkeletonGraphic : SkeletonRendererBase
    {
    }

    public class SkeletonAnimation : SkeletonRendererBase
    {
    }
}
