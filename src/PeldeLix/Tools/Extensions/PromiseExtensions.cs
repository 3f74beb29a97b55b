using System;
using PeldeLix.Tools.Unity;
using RSG;

namespace PeldeLix.Tools.Extensions
{
	/// <summary>
	/// Promise handlers that run on the main thread: at once when the promise settles there, else in
	/// MainThreadExecutor's next Update.
	/// </summary>
	public static class PromiseExtensions
	{
		/// <summary>
		/// The returned promise resolves with the same value after the handler ran, or rejects with
		/// the promise's error or with what the handler threw.
		/// </summary>
		public static IPromise<T> ThenInMainThread<T> (this IPromise<T> promise, Action<T> onResolved)
		{
			Promise<T> next = new Promise<T> ();
			promise
				.Then (value => RunInMainThread (() =>
				{
					try
					{
						onResolved (value);
					}
					catch (Exception e)
					{
						next.Reject (e);
						return;
					}
					next.Resolve (value);
				}))
				.Catch (e => next.Reject (e));
			return next;
		}

		/// <summary>
		/// The returned promise resolves once the promise resolved or the handler ran on its error.
		/// </summary>
		public static IPromise CatchInMainThread<T> (this IPromise<T> promise, Action<Exception> onRejected)
		{
			Promise next = new Promise ();
			promise
				.Then (value => next.Resolve ())
				.Catch (error => RunInMainThread (() =>
				{
					try
					{
						onRejected (error);
					}
					catch (Exception e)
					{
						next.Reject (e);
						return;
					}
					next.Resolve ();
				}));
			return next;
		}

		private static void RunInMainThread (Action action)
		{
			if (MainThreadExecutor.isMainThread)
				action ();
			else
				MainThreadExecutor.executeInUpdate (action);
		}
	}
}
