// Stand-in for spine-csharp's AnimationState, TrackEntry, Animation, Event and EventData (Spine).
// Nothing is posed: each track only keeps time. An animation lasts its Duration (Animation.DefaultDuration
// unless its SkeletonDataAsset defines it); crossing the end raises Complete (each loop for a looping
// entry), and crossing one of its Events raises Event. Only events a SkeletonDataAsset lists exist.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		/// <summary>How long an animation lasts when no skeleton data defines it.</summary>
		public const float DefaultDuration = 1f;

		public readonly string Name;
		public readonly float Duration;
		/// <summary>Keyed events, by time.</summary>
		public readonly List<Event> Events = new List<Event>();

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}
	}

	public class EventData
	{
		public readonly string Name;
		public EventData(string name) { Name = name; }
	}

	public class Event
	{
		public readonly EventData Data;
		public readonly float Time;
		public string String;

		public Event(float time, EventData data)
		{
			Time = time;
			Data = data;
		}

		public override string ToString() { return Data.Name; }
	}

	public class TrackEntry
	{
		internal readonly bool _loop;
		internal float _last = -1f;

		internal TrackEntry(Animation animation, bool loop)
		{
			Animation = animation;
			_loop = loop;
		}

		public Animation Animation { get; }
		/// <summary>Seconds played; setting it seeks (the next update raises what lies between).</summary>
		public float TrackTime { get; set; }
		public float AnimationStart { get { return 0f; } }
		public float AnimationEnd { get { return Animation.Duration; } }
	}

	public class AnimationState
	{
		public delegate void TrackEntryDelegate(TrackEntry trackEntry);
		public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

		public event TrackEntryDelegate Complete;
		public event TrackEntryEventDelegate Event;

		readonly List<TrackEntry> _tracks = new List<TrackEntry>();
		readonly Func<string, Animation> _findAnimation;

		/// <summary>findAnimation gives the animation for a name (from the skeleton data, or a default one).</summary>
		internal AnimationState(Func<string, Animation> findAnimation) { _findAnimation = findAnimation; }

		/// <summary>The component the state was made for (the target of findAnimation).</summary>
		internal object Owner { get { return _findAnimation.Target; } }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (_tracks.Count <= trackIndex) _tracks.Add(null);
			TrackEntry entry = new TrackEntry(_findAnimation(animationName), loop);
			_tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry GetCurrent(int trackIndex) { return trackIndex < _tracks.Count ? _tracks[trackIndex] : null; }

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < _tracks.Count) _tracks[trackIndex] = null;
		}

		public void ClearTracks() { _tracks.Clear(); }

		/// <summary>Advances every track by delta seconds and raises the events and completions passed.</summary>
		public void Update(float delta)
		{
			for (int i = 0; i < _tracks.Count; ++i)
			{
				TrackEntry entry = _tracks[i];
				if (entry != null) Advance(i, entry, delta);
			}
		}

		void Advance(int index, TrackEntry entry, float delta)
		{
			float from = entry._last, to = entry.TrackTime + delta, duration = entry.Animation.Duration;
			entry.TrackTime = to;
			entry._last = to;
			// A looping entry repeats its events every cycle; a handler that changes the track stops the rest.
			int lastCycle = entry._loop && duration > 0f ? (int)Math.Floor(to / duration) : 0;
			for (int cycle = entry._loop && duration > 0f ? (int)Math.Floor(Math.Max(from, 0f) / duration) : 0; cycle <= lastCycle; ++cycle)
			{
				foreach (Event e in entry.Animation.Events.ToArray())
				{
					float t = cycle * duration + e.Time;
					if (t <= from || t > to) continue;
					Event?.Invoke(entry, e);
					if (GetCurrent(index) != entry) return;
				}
			}
			bool complete = entry._loop
				? duration <= 0f || Math.Floor(to / duration) > Math.Floor(Math.Max(from, 0f) / duration)
				: from < duration && to >= duration;
			if (complete) Complete?.Invoke(entry);
		}
	}
}
