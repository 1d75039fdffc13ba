// Stand-in for spine-unity's SkeletonAnimation and SkeletonDataAsset (Spine.Unity). Nothing is drawn:
// the component runs its AnimationState on the engine's simulated time so that Complete and Event
// reach the game. Skeleton data holds no art, only the animations a run or test defines.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonDataAsset : UnityEngine.Object
	{
		/// <summary>Animations with their length and events; any other name plays for Animation.DefaultDuration without events.</summary>
		public readonly List<Animation> animations = new List<Animation>();

		internal Animation FindAnimation(string name)
		{
			foreach (Animation a in animations)
				if (a.Name == name) return a;
			return null;
		}
	}

	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public string initialSkinName;
		/// <summary>
		/// The keyed events of the skeleton, as a view sets them in its prefab:
		/// `animation:event@seconds,...` (e.g. `in:effect@0.5`); they are added to the skeleton data.
		/// </summary>
		public string events;
		/// <summary>The animation set in the editor, started when the state is made (as Unity's skeleton does on Awake).</summary>
		public string _animationName;
		public bool loop;

		AnimationState _state;

		/// <summary>This component's own animation state, made on first use (a copy made by Instantiate gets its own).</summary>
		public AnimationState state
		{
			get
			{
				Initialize(false);
				return _state;
			}
		}

		/// <summary>The animation on track 0, or null.</summary>
		public string AnimationName
		{
			get
			{
				TrackEntry entry = state.GetCurrent(0);
				return entry != null ? entry.Animation.Name : null;
			}
		}

		/// <summary>Rebuilds from skeletonDataAsset with a new, empty animation state (dropping its handlers) when overwrite is set or there is none yet.</summary>
		public void Initialize(bool overwrite)
		{
			if (_state != null && ReferenceEquals(_state.Owner, this) && !overwrite) return;
			if (!string.IsNullOrEmpty(events))
			{
				if (skeletonDataAsset == null) skeletonDataAsset = new SkeletonDataAsset();
				foreach (string item in events.Split(','))
				{
					// The prefab reader reads `_` as a space; names in this list have none, so a space is an underscore.
					string[] parts = item.Replace(' ', '_').Split(':', '@');
					Animation animation = skeletonDataAsset.FindAnimation(parts[0]);
					if (animation == null) skeletonDataAsset.animations.Add(animation = new Animation(parts[0], Animation.DefaultDuration));
					float time = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture);
					// Copies of one view share the skeleton data: a keyed event is there once.
					if (!animation.Events.Exists(e => e.Data.Name == parts[1] && e.Time == time))
						animation.Events.Add(new Event(time, new EventData(parts[1])));
				}
				events = null;
			}
			_state = new AnimationState(FindAnimation);
			if (!string.IsNullOrEmpty(_animationName)) _state.SetAnimation(0, _animationName, loop);
		}

		Animation FindAnimation(string name)
		{
			Animation animation = skeletonDataAsset != null ? skeletonDataAsset.FindAnimation(name) : null;
			return animation ?? new Animation(name, Animation.DefaultDuration);
		}

		void Update()
		{
			if (_state != null && ReferenceEquals(_state.Owner, this)) _state.Update(Time.deltaTime);
		}
	}
}
