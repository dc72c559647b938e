// Stand-in for UnityEngine's YieldInstruction, WaitForSeconds, Coroutine and AsyncOperation (engine not available here): stepped by EngineHost.Frame in simulated time.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		object wait;
		int resumeFrame;
		double resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		/// <summary>
		/// WaitForSeconds runs on simulated time, FrameCount / 30, instead of Unity's measured
		/// frame times; the 1e-6 slack lets 0.1 s resume exactly three frames later.
		/// </summary>
		internal bool Ready => EngineHost.FrameCount >= resumeFrame && wait switch
		{
			WaitForSeconds _ => Time.exactTime >= resumeTime - 1e-6,
			Coroutine c => c.done,
			AsyncOperation op => op.isDone,
			WWW www => www.isDone,
			_ => true,
		};

		// runs the routine to its next yield
		internal void Step()
		{
			try
			{
				if (!routine.MoveNext()) { done = true; return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				done = true;
				return;
			}
			wait = routine.Current;
			resumeFrame = EngineHost.FrameCount + 1;
			if (wait is WaitForSeconds w) resumeTime = Time.exactTime + w.seconds;
			else if (wait is IEnumerator nested) wait = owner.StartCoroutine(nested);
		}
	}
}
