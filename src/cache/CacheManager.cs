/*
 * Stores objects under trimmed string keys in one static dictionary, and the private constructor
 * leaves the static methods as the only way in. Add, Remove, Get and Flush each lock the
 * dictionary, so calls from different threads run one at a time. Because keys are trimmed on every
 * call, " a" and "a" name the same entry.
 */
using System;
using System.Collections.Generic;
using System.Threading;
namespace ZallaRia.cache
{
	public class CacheManager
	{
		private static Dictionary<string, object> Cache = new Dictionary<string, object>();
		private CacheManager()
		{
		}
		public static bool Add(string key, object value)
		{
			bool result = false;
			Dictionary<string, object> dictionary;
			Monitor.Enter(dictionary = CacheManager.Cache);
			try
			{
				// Dictionary.Add throws ArgumentException if the trimmed key is already present,
				// so a duplicate fails rather than replacing. The exception reaches the caller,
				// and finally still releases the lock.
				CacheManager.Cache.Add(key.Trim(), value);
				result = true;
			}
			catch (ArgumentNullException ex)
			{
				throw ex;
			}
			catch (ArgumentException ex)
			{
				throw ex;
			}
			finally
			{
				Monitor.Exit(dictionary);
			}
			return result;
		}
		public static bool Remove(string key)
		{
			bool result = false;
			Dictionary<string, object> dictionary;
			Monitor.Enter(dictionary = CacheManager.Cache);
			try
			{
				// A missing key returns false rather than throwing.
				if (CacheManager.Cache.ContainsKey(key.Trim()))
				{
					CacheManager.Cache.Remove(key.Trim());
					result = true;
				}
				else
				{
					result = false;
				}
			}
			catch (ArgumentNullException ex)
			{
				throw ex;
			}
			finally
			{
				Monitor.Exit(dictionary);
			}
			return result;
		}
		public static object Get(string key)
		{
			object result = null;
			try
			{
				lock (CacheManager.Cache)
				{
					// TryGetValue leaves result null when the key is absent, so a null return
					// means either a missing key or a stored null.
					CacheManager.Cache.TryGetValue(key.Trim(), out result);
				}
			}
			catch (ArgumentNullException ex)
			{
				throw ex;
			}
			catch (KeyNotFoundException ex)
			{
				throw ex;
			}
			return result;
		}
		public static bool IsExists(string key)
		{
			return CacheManager.Cache.ContainsKey(key.Trim());
		}
		public static void Flush()
		{
			try
			{
				lock (CacheManager.Cache)
				{
					CacheManager.Cache.Clear();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
	}
}
