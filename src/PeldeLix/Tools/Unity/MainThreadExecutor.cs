using System;
using System.Collections.Generic;
using System.Threading;
using PeldeLix.Module.Invoke;
using UnityEngine;

namespace PeldeLix.Tools.Unity
{
	/// <summary>
	/// One object kept across scene loads that runs sequences and coroutines for code that has no
	/// object of its own, and runs queued actions in its FixedUpdate or Update.
	/// </summary>
	public class MainThreadExecutor : MonoBehaviour
	{
		private static MainThreadExecutor _instance;
		private static Thread mainThread;
		private static List<Action> fixedUpdateActions = new List<Action> ();
		private static List<Action> updateActions = new List<Action> ();

		/// <summary>
		/// Created on first use, so it is never null (a destroyed one is made again).
		/// </summary>
		public static MainThreadExecutor instance
		{
			get
			{
				initUnityThread ();
				return _instance;
			}
		}

		/// <summary>
		/// True on the thread that created the executor (or before there is one).
		/// </summary>
		internal static bool isMainThread
		{
			get { return mainThread == null || Thread.CurrentThread == mainThread; }
		}

		public static void initUnityThread ()
		{
			if (_instance != null)
				return;

			mainThread = Thread.CurrentThread;
			GameObject go = new GameObject ("MainThreadExecutor");
			DontDestroyOnLoad (go);
			_instance = go.AddComponent<MainThreadExecutor> ();
		}

		public static void StartSequence (Sequence sequence, int numberOfRepeat, float initialDelay, float repeateRate)
		{
			sequence.RunOn (instance, initialDelay, repeateRate, numberOfRepeat);
		}

		/// <summary>
		/// Runs the action in the executor's next FixedUpdate.
		/// </summary>
		public static void executeInFixedUpdate (Action action)
		{
			lock (fixedUpdateActions)
			{
				fixedUpdateActions.Add (action);
			}
			if (isMainThread)
				initUnityThread ();
		}

		/// <summary>
		/// Runs the action in the executor's next Update; for callers off the main thread.
		/// </summary>
		internal static void executeInUpdate (Action action)
		{
			lock (updateActions)
			{
				updateActions.Add (action);
			}
		}

		private void FixedUpdate ()
		{
			RunAll (fixedUpdateActions);
		}

		private void Update ()
		{
			RunAll (updateActions);
		}

		private static void RunAll (List<Action> queue)
		{
			Action[] actions;
			lock (queue)
			{
				if (queue.Count == 0)
					return;
				actions = queue.ToArray ();
				queue.Clear ();
			}

			foreach (Action action in actions)
			{
				action ();
			}
		}
	}
}
