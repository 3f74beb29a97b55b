/*
 * Builds an ordered list of coroutine steps (actions, enumerators, time or frame delays) and has
 * MainThreadExecutor run it once or repeatedly. GlobalCoroutine yields each step in turn. Stop
 * lets the current pass finish and then ends the run, while StopNow also skips the remaining
 * steps. The static Run helpers wrap a single action or enumerator in a sequence that starts at
 * once.
 */
using PeldeLix.Tools.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PeldeLix.Module.Invoke
{
	public class Sequence
	{
		private List<Func<IEnumerator>> steps;
		private Boolean stopNow;
		private Boolean stop;

		public Boolean IsRunning { get; private set; }

		/// <summary>
		/// A sequence only starts here when a step is given; Create builds an empty one that is
		/// filled and then started with Run.
		/// </summary>
		private Sequence(Func<IEnumerator> func=null, float initialDelay=0f, float repeateRate=-1f, int numberOfRepeat=1)
		{
			steps = new List<Func<IEnumerator>> ();
			stop = false;
			stopNow = false;
			if(func != null)
			{
				steps.Add (func);
				MainThreadExecutor.StartSequence (this, numberOfRepeat, initialDelay, repeateRate);
			}
		}

		public static Sequence Create()
		{
			return new Sequence();
		}

		public Sequence AddMethod(Action function)
		{
			// The wrapper returns null, so the coroutine waits one frame after calling the action.
			steps.Add (() => { function(); return null; });
			return this;
		}

		public Sequence AddSequence(Sequence seq)
		{
			// Copies the other sequence's current step delegates; steps added to it later are not
			// picked up.
			steps.AddRange (seq.steps);
			return this;
		}

		public Sequence AddMethod(IEnumerator enumerator)
		{
			// The same enumerator object is handed out on every pass.
			steps.Add (() => { return enumerator; });
			return this;
		}

		public Sequence AddDelay (float time)
		{
			steps.Add (() => { return Delay(time); });
			return this;
		}

		public Sequence AddFrameDelay (int frameDelay)
		{
			steps.Add (() => { return CoroutineFrameDelay(frameDelay); });
			return this;
		}

		private IEnumerator CoroutineFrameDelay (int numberOfFrame)
		{
			for (int i = 0; i < numberOfFrame; i++)
			{
				yield return null;
			}
		}

		private IEnumerator Delay (float time) {
			yield return new WaitForSeconds(time);
		}

		public void Clear () {
			steps.Clear ();
		}

		public void Stop()
		{
			stop = true;
		}

		public void StopNow()
		{
			stopNow = true;
		}

		public void Run(float delay = 0f)
		{
			this.RunRepeat (1, delay);
		}

		public void RunRepeat(int numberOfRepeat, float initialDelay = 0f, float repeateRate = 0f)
		{
			// Clears both flags so that a sequence stopped earlier can be started again.
			stop = false;
			stopNow = false;
			MainThreadExecutor.StartSequence(this, numberOfRepeat, initialDelay, repeateRate);
		}

		public static void Run (IEnumerator enumerator, float delay = 0f)
		{
			RunRepeat (enumerator, 1, delay);
		}

		private static void RunRepeat (IEnumerator enumerator, int numberOfRepeat, float initialDelay = 0f, float repeateRate = 0f)
		{
			new Sequence (() => { return enumerator; }, initialDelay, repeateRate, numberOfRepeat);
		}

		public static void RunRepeat (Func<IEnumerator> enumerator, int numberOfRepeat, float initialDelay = 0f, float repeateRate = 0f)
		{
			new Sequence (enumerator, initialDelay, repeateRate, numberOfRepeat);
		}

		public static void Run (Action function, float delay = 0f)
		{
			RunRepeat (function, 1, delay);
		}

		public static void RunRepeat (Action function, int numberOfRepeat, float initialDelay = 0f, float repeateRate = 0f)
		{
			new Sequence (() => { function.Invoke(); return null; }, initialDelay, repeateRate, numberOfRepeat);
		}

		public void RunOn (MainThreadExecutor thread, float initialDelay = 0f, float repeateRate = -1f, int numberOfRepeat = 1)
		{
			thread.StartCoroutine (GlobalCoroutine (initialDelay, repeateRate, numberOfRepeat));
		}

		private IEnumerator GlobalCoroutine (float initialDelay, float repeateRate, int numberOfRepeat)
		{
			// nb counts the passes left, and a numberOfRepeat of -1 repeats until stopped. For
			// example, 3 runs three passes as nb goes 2, 1, 0, with repeateRate waited only
			// between passes.
			int nb = numberOfRepeat;
			IsRunning = true;
			if (initialDelay > 0)
			{
				yield return new WaitForSeconds (initialDelay);
			}

			do
			{
				foreach (Func<IEnumerator> f in steps)
				{
					// Leaving mid-pass here lets the check after the loop end the whole run.
					if (stopNow)
						break;

					yield return f ();
				}

				if (stop || stopNow)
					break;
				
				if (numberOfRepeat != -1)
					nb--;
				
				if (numberOfRepeat == -1 || nb > 0)
				{
					if (repeateRate > 0)
					{
						yield return new WaitForSeconds (repeateRate);
					}
				}
			}
			while (nb > 0 || numberOfRepeat==-1);
			// Also reached when a stop flag breaks the loop, so IsRunning is cleared either way.
			IsRunning = false;
		}
	}
}
