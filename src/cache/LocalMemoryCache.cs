/*
 * Records which local file paths have already been handed to the UI, in one static WeakDictionary
 * that all instances share. get, put and clear each hold the dictionary's lock. get returns null
 * for an unknown path, and put keeps the first value stored for a path, ignoring later ones.
 */
using System.Threading;
namespace ZallaRia.cache
{
	public class LocalMemoryCache
	{
		private static WeakDictionary<string, string> cache = new WeakDictionary<string, string>();
		public string get(string filepath)
		{
			string result;
			WeakDictionary<string, string> weakDictionary;
			Monitor.Enter(weakDictionary = LocalMemoryCache.cache);
			try
			{
				result = ((!LocalMemoryCache.cache.ContainsKey(filepath)) ? null : LocalMemoryCache.cache[filepath]);
			}
			finally
			{
				Monitor.Exit(weakDictionary);
			}
			return result;
		}
		public void put(string filepath, string value)
		{
			WeakDictionary<string, string> weakDictionary;
			Monitor.Enter(weakDictionary = LocalMemoryCache.cache);
			try
			{
				if (!LocalMemoryCache.cache.ContainsKey(filepath))
				{
					LocalMemoryCache.cache.Add(filepath, value);
				}
			}
			finally
			{
				Monitor.Exit(weakDictionary);
			}
		}
		public bool exist()
		{
			// Used by LocalImageLoader.interruptThread to skip clearing an empty cache.
			return LocalMemoryCache.cache.Count != 0;
		}
		public void clear()
		{
			WeakDictionary<string, string> weakDictionary;
			Monitor.Enter(weakDictionary = LocalMemoryCache.cache);
			try
			{
				LocalMemoryCache.cache.Clear();
			}
			finally
			{
				Monitor.Exit(weakDictionary);
			}
		}
	}
}
