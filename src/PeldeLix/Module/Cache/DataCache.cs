using System;
using System.Linq;
using System.Collections.Generic;
using PeldeLix.Libs.JSON;
using PeldeLix.Tools.Unity;
using UnityEngine.UI;
using UnityEngine;

namespace PeldeLix.Module.Cache
{
	/// <summary>
	/// Static cache over PlayerPrefs with in-memory copies in _lists and _arrays. Every entry is
	/// stored as a JSON object with "data" (the serialized array), "date" and "lifetime". Cache*
	/// calls dereference _lists before anything initializes it, so Initialize must run first.
	/// </summary>
	public static class DataCache
	{
		/// <summary>
		/// PlayerPrefs key holding the JSON array of keys that RemoveAll deletes. Keys cached with
		/// keepOnLogout are never listed here.
		/// </summary>
		private static string _keyForKeys = "key_for_keys";
		private static string AllKeysKey = "DataCacheAllKeysKey";
		private static JSONArray _keysToRemove = null;
		private static bool _useCloudServices = false;

		private static Dictionary<string, List<JSONBasedClass>> _lists;
		private static Dictionary<string, JSONArray> _arrays;

		public static bool IsInitiliazed = false;
		private static bool synchronized = false;

		private static Action<bool> OnKeyValueStoreInitializedAction = null;
		private static Action<bool> OnKeyValueStoreSynchronizedAction = null;
		private static Action<VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason, string[]> OnKeyValueStoreChangedAction = null;

		/// <summary>
		/// Always reports false, and the setter discards its value.
		/// </summary>
		public static bool useCloudServices { get { return false; } set {}
        }

		public static void Initialize (bool useCloudServices = false)
		{
			// A second call is a no-op, because _keysToRemove is non-null after the first.
			if (_keysToRemove != null)
				return;

			_lists = new Dictionary<string, List<JSONBasedClass>> ();
			_arrays = new Dictionary<string, JSONArray> ();

			_keysToRemove = new JSONArray ();

			string tmpData = GetData (_keyForKeys);
			// With no stored key list, this returns before IsInitiliazed is set. Later lazy calls
			// then reach the guard above and return at once.
			if (string.IsNullOrEmpty (tmpData))
				return;
			_keysToRemove = JSONNode.Parse (tmpData).AsArray;
			IsInitiliazed = true;
        }

        /// <summary>
        /// Scalars are wrapped as {"value": v} and stored as a one-element array, so the Get*
        /// readers expect that shape.
        /// </summary>
        public static void CacheValue(bool value, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("value",value);

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		/// <summary>
		/// forceReset deletes any stored entry and yields no object, so the default is returned.
		/// </summary>
		public static bool GetBool(string key, bool defaultValue = false, bool forceReset = false)
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null)
				return defaultValue;

			return jsonObj ["value"].AsBool;
		}

		public static void CacheValue(int value, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("value",value);

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static int GetInt(string key, int defaultValue = 0, bool forceReset = false)
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null)
				return defaultValue;

			return jsonObj ["value"].AsInt;
		}

		public static void CacheValue(string value, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("value",value);

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static string GetString(string key, string defaultValue = null, bool forceReset = false)
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null)
				return defaultValue;

			return jsonObj ["value"].AsString;
		}

		public static void CacheValue(float value, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			JSONObject jsonObj = new JSONObject();
			jsonObj.Add("value",value);

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		/// <summary>
		/// NaN as the default lets callers test float.IsNaN to detect a missing or expired value.
		/// </summary>
		public static float GetFloat(string key, float defaultValue = float.NaN, bool forceReset = false)
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null)
				return defaultValue;

			return jsonObj ["value"].AsFloat;
		}

		public static void CacheDictionary<T> (Dictionary<string, T> dictionary, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false) where T:JSONBasedClass
		{
			JSONObject jsonObj = new JSONObject();

			foreach (string dKey in dictionary.Keys)
			{
				// A null value is stored as an empty object, so GetDictionary later returns an
				// instance initialized from {} rather than null.
				jsonObj.Add(dKey, dictionary [dKey] != null ? dictionary [dKey].ToJSON () : new JSONObject ());
			}

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static Dictionary<string,T> GetDictionary<T>(string key, bool forceReset = false) where T:JSONBasedClass
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null) {
				return null;
			}
			
			Dictionary<string,T> result = new Dictionary<string, T>();
			foreach (string k in jsonObj.Keys)
			{
				// T needs a public parameterless constructor, or Activator throws.
				T t = (T)Activator.CreateInstance(typeof(T));
				t.Init (jsonObj [k].AsObject);
				result.Add (k, t);
			}
			return result;
		}

		public static void CacheListedDictionary<T> (Dictionary<string, List<T>> dictionary, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false) where T:JSONBasedClass
		{
			JSONObject jsonObj = new JSONObject();

			foreach (string dKey in dictionary.Keys)
			{
				JSONArray ja = new JSONArray ();
				// Every list and every element must be non-null; a null one throws here.
				foreach (T obj in dictionary [dKey])
					ja.Add (obj.ToJSON ());

				jsonObj.Add(dKey, ja);
			}

			CacheJSONObject (jsonObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static Dictionary<string,List<T>> GetListedDictionary<T>(string key, bool forceReset = false) where T:JSONBasedClass
		{
			JSONObject jsonObj = GetJSONObject (key, forceReset);
			if (jsonObj == null) {
				return null;
			}
			
			Dictionary<string,List<T>> result = new Dictionary<string, List<T>>();
			foreach (string k in jsonObj.Keys)
			{
				List<T> ls = new List<T>();
				foreach (JSONNode j_node in jsonObj [k].AsArray.Children) {
					T t = (T)Activator.CreateInstance(typeof(T));
					t.Init (j_node.AsObject);
					ls.Add (t);
				}
				result.Add (k, ls);
			}
			return result;
		}

		public static void CacheOne (JSONBasedClass obj, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			List<JSONBasedClass> list = new List<JSONBasedClass> () { obj };
			CacheList (list, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static T GetOne<T> (string key, bool forceReset = false) where T:JSONBasedClass
		{
			List<T> ls = GetList<T> (key, forceReset);
			if (ls == null || ls.Count == 0)
				return default(T);
			return ls [0];
		}

		public static void CacheList (List<JSONBasedClass> list, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			// A null or empty list stores nothing and leaves any previous entry in place.
			if (list == null || list.Count == 0)
				return;

			if (_lists.ContainsKey (key))
				_lists.Remove (key);
			// The in-memory list keeps null items, while the persisted array skips them. If every
			// item is null, memory is replaced but nothing is written.
			_lists.Add (key, list);

			JSONArray arrayObj = new JSONArray ();

			foreach (JSONBasedClass obj in list) {
				if (obj == null)
					continue;
				arrayObj.Add (obj.ToJSON ());
			}
				
			if (arrayObj.Count == 0)
				return;

			CacheJSONArray (arrayObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static List<T> GetList<T> (string key, bool forceReset = false) where T:JSONBasedClass
		{
			List<T> returnList = null;

			if(!IsInitiliazed)
				Initialize(false);

			// _lists holds List<JSONBasedClass>, so the cast gives null unless T is exactly
			// JSONBasedClass, and the list is rebuilt from JSON instead. The GetJSONArray check
			// here also deletes an expired stored entry.
			if (_lists.ContainsKey (key) && !forceReset && (!HasDataKey (key) || GetJSONArray (key) != null)) {
				returnList = _lists [key] as List<T>;
			}

			if (returnList != null)
				return returnList;
			
			JSONArray jsonArray = GetJSONArray (key, forceReset);
			if (jsonArray == null)
				return null;

			Type objType = typeof(T);
			returnList = new List<T>();
			for (int i = 0; i < jsonArray.Count; i++) {
				T t = (T)Activator.CreateInstance(objType);
				t.Init (jsonArray [i].AsObject);
				returnList.Add (t);
			}

			return returnList;
		}

		public static void CacheJSONObject (JSONObject jsonObj, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			JSONArray arrayObj = new JSONArray ();
			// Objects are wrapped in a one-element array so that every entry shares the array
			// format.
			arrayObj.Add (jsonObj);

			CacheJSONArray (arrayObj, key, time: time, timeUnit: timeUnit, keepOnLogout: keepOnLogout);
		}

		public static JSONObject GetJSONObject (string key, bool forceReset = false)
		{
			JSONArray arrayObj = GetJSONArray (key, forceReset);
			if (arrayObj == null || arrayObj.Count == 0) {
				return null;
			}

			try { return arrayObj[0].AsObject; } catch (Exception) { 
				Debug.LogError ("Nothing on dataCache at : " + key);
			}
			return null;
		}

		public static void CacheJSONArray (JSONArray list, string key, long time = -1, TIME_UNIT timeUnit = TIME_UNIT.Milliseconds, bool keepOnLogout = false)
		{
			// Keys held in _lists get no _arrays copy, so their reads go through the stored JSON
			// once written. The array is kept by reference, so later changes by the caller show up
			// in reads.
			if (!_lists.ContainsKey (key)) {
				if (_arrays.ContainsKey (key))
					_arrays.Remove (key);
				_arrays.Add (key, list);
			}

			JSONObject cachedData = new JSONObject ();

			double now = GetTimeStamp ();

			cachedData.Add ("data", list.ToString ());
			cachedData.Add ("date", now);
			// Expiry compares this against a millisecond difference. A negative result means the
			// entry never expires, which the default time of -1 gives while the unit's value is
			// positive.
			cachedData.Add ("lifetime", time*(long)timeUnit);

			// The Any check keeps keys unique, and RemoveOne relies on that.
			if (!keepOnLogout && !_keysToRemove.Children.Any (k => k.AsString == key)) {
				_keysToRemove.Add (key);
			}

			AddKeyToAllKeys (key);

			// The write is deferred to the next fixed update. Until then HasDataKey is false and
			// reads are served from _arrays.
			Action action = delegate {
				StoreData (key, cachedData.ToString ());
				if (!keepOnLogout)
					StoreData (_keyForKeys, _keysToRemove.ToString ());
			};

			MainThreadExecutor.executeInFixedUpdate (action);
		}

		/// <summary>
		/// Returns null before Initialize, when nothing is stored, or with forceReset. An expired,
		/// unparsable or force-reset stored entry is deleted from storage and memory.
		/// </summary>
		public static JSONArray GetJSONArray (string key, bool forceReset = false)
		{
			if (_arrays == null)
				return null;
			
			bool isInArrays = _arrays.ContainsKey (key);

			// Cached in this frame: stored at the next fixed update.
			if (isInArrays && !forceReset && !HasDataKey (key)) {
				return _arrays [key];
			}

			// With forceReset and only a pending in-memory copy, null is returned but that copy
			// stays.
			if (!HasDataKey (key))
				return null;

			string data = GetData (key);
			if (string.IsNullOrEmpty (data))
				return null;
			
			try {
				JSONObject dataObj = JSONNode.Parse (data).AsObject;

				if (dataObj != null) {
					double now = GetTimeStamp ();
					long pastTime = dataObj ["date"].AsLong;
					long lifeTime = dataObj ["lifetime"].AsLong;
					// Example: date 1000, lifetime 5000. At now 5999 the gap is 4999, so the entry
					// is valid; at now 6000 it has expired.
					if (lifeTime < 0 || now - pastTime < lifeTime) {
						if (!forceReset)
							return isInArrays ? _arrays [key] : JSONNode.Parse (dataObj ["data"]).AsArray;
					}
				}
			} catch (Exception e) {
				Debug.LogError ("Error:" + e.Message);
			}

			RemoveOne (key);
			return null;
		}

		private static void EnableCloudServices ()
		{
		}

		public static void Synchronize ()
		{
		}

		public static void setOnKeyValueInitializedAction (Action<bool> a)
		{
			OnKeyValueStoreInitializedAction = a;
		}

		private static void OnKeyValueStoreInitialized (bool success)
		{
			if (OnKeyValueStoreInitializedAction != null)
				OnKeyValueStoreInitializedAction (success);
		}

		public static void setOnKeyValueSynchronizedAction (Action<bool> a)
		{
			OnKeyValueStoreSynchronizedAction = a;
		}

		private static void OnKeyValueStoreSynchronized (bool success)
		{
			synchronized = true;
			if (OnKeyValueStoreSynchronizedAction != null)
				OnKeyValueStoreSynchronizedAction (success);
		}

		public static void setOnKeyValueChangedAction (Action<VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason, string[]> a)
		{
			OnKeyValueStoreChangedAction = a;
		}

		private static void OnKeyValueStoreChanged (VoxelBusters.NativePlugins.eCloudDataStoreValueChangeReason _reason, string[] _changedKeys)
		{
			if (OnKeyValueStoreChangedAction != null)
				OnKeyValueStoreChangedAction (_reason, _changedKeys);
		}

		/// <summary>
		/// Clears memory only; stored entries are parsed again on the next read.
		/// </summary>
		public static void ClearLists ()
		{
			_lists.Clear ();
			_arrays.Clear ();
		}

		public static void RemoveAll ()
		{
			if (_keysToRemove == null || _keysToRemove.Count == 0)
				return;
			
			// Runs backwards because RemoveOne deletes from _keysToRemove during the loop. A
			// failure on one key is swallowed so the rest are still removed.
			for (int i = _keysToRemove.Count-1; i >= 0; i--) {
				try{RemoveOne (_keysToRemove [i].AsString);}catch(Exception e){e.GetBaseException();}
			}
		}

		public static void RemoveOne (string key)
		{
			// A key whose write is still pending is left in memory and in _keysToRemove.
			if (!HasDataKey (key))
				return;

			for (int i = _keysToRemove.Count-1; i >= 0; i--) {
				try{
					if (!_keysToRemove [i].AsString.Equals (key))
						continue;
					_keysToRemove.Remove (i);
					// Stops at the first match; the keys are unique.
					break;
				}catch(Exception e){e.GetBaseException();}
			}
			if (_lists.ContainsKey (key))
				_lists.Remove (key);
			if (_arrays.ContainsKey (key))
				_arrays.Remove (key);
			
			DeleteKey (key);
			// Written immediately, not deferred like CacheJSONArray.
			StoreData (_keyForKeys, _keysToRemove.ToString());
		}

		public static double GetTimeStamp ()
		{
			// Whole milliseconds since the Unix epoch, returned as a double.
			return Math.Truncate ((DateTime.UtcNow - Jan1st1970).TotalMilliseconds);
		}

		static readonly DateTime Jan1st1970 = new DateTime
			(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		private static string GetData (string key)
		{
			// Example: product name "My Game" and key "k" give "My_Game_k".
			key = Application.productName.Replace (" ", "_") + "_" + key;
			return PlayerPrefs.GetString (key, null);
		}

		private static void StoreData (string key, string value)
		{
			key = Application.productName.Replace (" ", "_") + "_" + key;
			PlayerPrefs.SetString (key, value);
			PlayerPrefs.Save ();
		}

		private static void DeleteKey (string key)
		{
			key = Application.productName.Replace (" ", "_") + "_" + key;
			PlayerPrefs.DeleteKey (key);
			PlayerPrefs.Save ();
		}

		private static bool HasDataKey (string key)
		{
			key = Application.productName.Replace (" ", "_") + "_" + key;
			return PlayerPrefs.HasKey (key);
		}


		public static List<string> getAllKeys ()
		{
			if (!IsInitiliazed)
				Initialize ();
			string allKeys = GetString(AllKeysKey, string.Empty);
			Debug.LogError (allKeys == string.Empty ? "null" : allKeys);
			if (string.IsNullOrEmpty(allKeys)) 
				return new List<string>();
			// Keys are joined with ';', so a key that contains ';' comes back split.
			return allKeys.Split (new char[]{ ';' }).ToList();
		}

		static void AddKeyToAllKeys (string key)
		{
			if (!IsInitiliazed)
				Initialize ();
			// CacheValue below calls back into this method for AllKeysKey itself, and this return
			// ends that recursion.
			if (key == AllKeysKey)
				return;
			string allKeys = GetString(AllKeysKey, string.Empty);
			if (allKeys.Split (';').Contains (key))
				return;
			
			// Example: "" plus "a" gives "a"; "a" plus "b" gives "a;b".
			allKeys += (allKeys.Length == 0 ? string.Empty : ";") + key;
			// Stored without keepOnLogout, so RemoveAll also clears this index.
			CacheValue (allKeys, AllKeysKey);
		}
	}
}
