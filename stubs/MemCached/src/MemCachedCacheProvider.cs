// Stand-in for the memcached client the site uses when Config.IsCluster is on (no memcached client is
// served here): the same calls, kept in this process's HttpRuntime.Cache, so it shares nothing between
// cluster nodes. With IsCluster off (the default) nothing calls it.
using System;
using System.Web;
using System.Web.Caching;

namespace Common
{
	public class MemCachedCacheProvider
	{
		private static readonly MemCachedCacheProvider instance = new MemCachedCacheProvider();

		public static MemCachedCacheProvider Instanse()
		{
			return instance;
		}

		public object Get(string key)
		{
			return HttpRuntime.Cache.Get(key);
		}

		public T Get<T>(string key)
		{
			object value = Get(key);
			return value == null ? default(T) : (T)value;
		}

		public void Set(string key, object value)
		{
			HttpRuntime.Cache.Insert(key, value, null, Cache.NoAbsoluteExpiration, Cache.NoSlidingExpiration);
		}
	}
}
