using System;
using PeldeLix.Module.Cache;
using RSG;

namespace PeldeLix.Module.Rating
{
	/// <summary>
	/// Asks the device's rate dialog and keeps the player's answer; once the player has rated or
	/// declined, it is never asked again.
	/// </summary>
	public static class RatingPopUp
	{
		private static string stateKey = "RatingPopUpState";
		private static int noAnswer = -1;

		private static int lastState = noAnswer;

		/// <summary>
		/// Reads the answer kept from before (DataCache must be initialised).
		/// </summary>
		public static void Init ()
		{
			lastState = DataCache.GetInt (stateKey, noAnswer);
		}

		/// <summary>
		/// Resolves with the answer (RATED, or CLOSED when the dialog was closed without rating);
		/// rejects without asking when the player has already rated or declined.
		/// </summary>
		public static IPromise<MESSAGE_STATE> ShowRatePopUp (string title, string message)
		{
			if (lastState == (int)MESSAGE_STATE.RATED || lastState == (int)MESSAGE_STATE.DECLINED)
				return Promise<MESSAGE_STATE>.Rejected (new Exception ("RatingPopUp: already answered " + (MESSAGE_STATE)lastState));

			Promise<MESSAGE_STATE> promise = new Promise<MESSAGE_STATE> ();
			NativeRateDialog.Show (title, message, rated =>
			{
				MESSAGE_STATE state = rated ? MESSAGE_STATE.RATED : MESSAGE_STATE.CLOSED;
				lastState = (int)state;
				DataCache.CacheValue (lastState, stateKey);
				promise.Resolve (state);
			});
			return promise;
		}
	}
}
