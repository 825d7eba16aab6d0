/*
 * Maps ContentBean objects to their fetched thumbnail paths in one static WeakDictionary. Every
 * ImageLoader therefore shares the same entries, and a clear from one loader clears them for all.
 * get returns null for an unknown bean, which is the check ImageLoader.DisplayImage uses to decide
 * whether to queue a fetch.
 */
using System;
using System.Threading;
using ZallaRia.bean;
namespace ZallaRia.cache
{
    public class MemoryCache
	{
		private static WeakDictionary<ContentBean, string> cache = new WeakDictionary<ContentBean, string>();
		public string get(ContentBean bean)
		{
			string result;
			WeakDictionary<ContentBean, string> weakDictionary;
			Monitor.Enter(weakDictionary = MemoryCache.cache);
			try
			{
				result = ((!MemoryCache.cache.ContainsKey(bean)) ? null : MemoryCache.cache[bean]);
			}
			finally
			{
				Monitor.Exit(weakDictionary);
			}
			return result;
		}
		public void put(ContentBean bean, string path)
		{
			try
			{
				WeakDictionary<ContentBean, string> weakDictionary;
				Monitor.Enter(weakDictionary = MemoryCache.cache);
				try
				{
					// Any exception Add raises is logged and dropped, so put never throws back to
					// the loader's worker thread.
					MemoryCache.cache.Add(bean, path);
				}
				finally
				{
					Monitor.Exit(weakDictionary);
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("[MemoryCache.put()] exception = " + ex.ToString());
			}
		}
		public bool exist()
		{
			return MemoryCache.cache.Count != 0;
		}
		public void clear()
		{
			WeakDictionary<ContentBean, string> weakDictionary;
			Monitor.Enter(weakDictionary = MemoryCache.cache);
			try
			{
				MemoryCache.cache.Clear();
			}
			finally
			{
				Monitor.Exit(weakDictionary);
			}
		}
	}
}
