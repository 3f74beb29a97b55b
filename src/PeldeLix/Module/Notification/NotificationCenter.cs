using System;
using System.Collections.Generic;
using UnityEngine;

namespace PeldeLix.Module.Notification
{
	/// <summary>
	/// Named notifications: subscribers of a name are called with the value sent under that name.
	/// </summary>
	public class NotificationCenter
	{
		private class Subscription
		{
			public Delegate action;
			public bool hasOwner;
			public GameObject owner;
		}

		private static NotificationCenter _default;

		private Dictionary<string, List<Subscription>> subscriptions = new Dictionary<string, List<Subscription>> ();

		public static NotificationCenter Default
		{
			get
			{
				if (_default == null)
					_default = new NotificationCenter ();
				return _default;
			}
		}

		public void Subscribe<T> (string notificationName, Action<T> action)
		{
			Add (notificationName, new Subscription { action = action });
		}

		/// <summary>
		/// The subscription is dropped once the owner has been destroyed.
		/// </summary>
		public void SubscribeUntilDestroy<T> (string notificationName, GameObject owner, Action<T> action)
		{
			Add (notificationName, new Subscription { action = action, hasOwner = true, owner = owner });
		}

		/// <summary>
		/// Calls every current subscriber of that name (subscribed with the same type) with the value.
		/// </summary>
		public void SetValueAndForceNotify<T> (string notificationName, T value)
		{
			List<Subscription> list;
			if (!subscriptions.TryGetValue (notificationName, out list))
				return;

			list.RemoveAll (s => s.hasOwner && s.owner == null);
			foreach (Subscription s in list.ToArray ())
			{
				if (s.hasOwner && s.owner == null)
					continue;

				Action<T> action = s.action as Action<T>;
				if (action != null)
					action (value);
			}
		}

		private void Add (string notificationName, Subscription subscription)
		{
			List<Subscription> list;
			if (!subscriptions.TryGetValue (notificationName, out list))
			{
				list = new List<Subscription> ();
				subscriptions.Add (notificationName, list);
			}
			list.Add (subscription);
		}
	}
}
