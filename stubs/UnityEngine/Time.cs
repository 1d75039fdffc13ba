// Stand-in for Unity's Time and coroutine yield types (UnityEngine): simulated time advanced by
// EngineLoop, Coroutine, WaitForSeconds (scaled time), WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;
		static double _time, _unscaledTime;
		public static float time { get { return (float)_time; } }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get { return (float)_unscaledTime; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			_unscaledTime += step;
			deltaTime = step * _timeScale;
			_time += deltaTime;
		}
		internal static void Reset()
		{
			_time = _unscaledTime = 0d;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			_timeScale = 1f;
		}
	}

	public class YieldInstruction { }

	/// <summary>A running coroutine; what it waits for is set by each value it yields.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal string _methodName;
		internal bool _done;
		internal Coroutine _child;
		bool _endOfFrame, _waitChild;
		int _readyFrame;
		float _resumeTime;
		Func<bool> _poll;

		internal Coroutine() { }

		internal void Wait(object y, int frame, bool inEndOfFrame)
		{
			_child = null; _waitChild = false; _endOfFrame = false; _poll = null; _resumeTime = -1f;
			_readyFrame = frame + 1;
			if (y is WaitForSeconds w) _resumeTime = Time.time + w._seconds;
			else if (y is WaitForEndOfFrame) { _endOfFrame = true; _readyFrame = inEndOfFrame ? frame + 1 : frame; }
			else if (y is Coroutine c) { _child = c; _waitChild = true; }
			else if (y is CustomYieldInstruction cy) _poll = () => !cy.keepWaiting;
			else if (y is AsyncOperation op) _poll = () => op.isDone;
			else if (y is IEnumerator) _waitChild = true;
		}

		internal bool Ready(int frame, bool endOfFramePhase)
		{
			if (_endOfFrame) return endOfFramePhase && frame >= _readyFrame;
			if (endOfFramePhase) return false;
			if (_waitChild) return _child == null || _child._done;
			if (_poll != null) return _poll();
			return frame >= _readyFrame && (_resumeTime < 0 || Time.time >= _resumeTime);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A yield value that keeps the coroutine waiting while keepWaiting is true.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>An operation that is already complete (scene loads and unloads here are immediate).</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}
}
