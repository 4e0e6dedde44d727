// Stand-in for the Unity engine: Coroutine and the yield instructions a coroutine can wait on.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done, m_end_of_frame;
		internal int m_resume_frame;
		internal float m_resume_time, m_resume_real;
		internal Coroutine m_wait;
		internal AsyncOperation m_operation;
		internal CustomYieldInstruction m_custom;

		internal void clear_wait() { m_end_of_frame = false; m_resume_time = m_resume_real = 0f; m_wait = null; m_operation = null; m_custom = null; }
		internal bool ready
		{
			get
			{
				return Time.frameCount >= m_resume_frame && Time.time >= m_resume_time && Time.realtimeSinceStartup >= m_resume_real
					&& (m_wait == null || m_wait.m_done) && (m_operation == null || m_operation.isDone) && (m_custom == null || !m_custom.keepWaiting);
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		internal readonly float m_seconds;
		public WaitForSecondsRealtime(float time) { m_seconds = time; }
		/// <summary>
		/// Fixed at false in this stub, unlike Unity, where keepWaiting stays true until the real
		/// seconds have passed, so polling it directly never waits here.
		/// </summary>
		public override bool keepWaiting { get { return false; } }	// the player loop times it (Engine.advance)
	}
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_done;
		// As in Unity, an async load completes on a later frame, never within the call that starts it.
		internal readonly int m_frame = Time.frameCount;
		public bool isDone { get { return m_done && Time.frameCount > m_frame; } }
		internal void finish() { m_done = true; }
	}
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		internal static void advance(float delta)
		{
			frameCount++;
			unscaledDeltaTime = delta;
			unscaledTime += delta;
			// Advanced by the stepped delta rather than read from the wall clock as in Unity.
			realtimeSinceStartup += delta;
			deltaTime = delta * timeScale;
			time += deltaTime;
		}
		internal static void reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
	}
}
