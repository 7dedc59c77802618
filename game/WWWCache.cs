using System;
using System.IO;
using System.Text;
using UnityEngine;

// Disk cache of downloaded images: one file an url, named by the url's SHA1, under
// Application.persistentDataPath/wwwcache.
public static class WWWCache
{
	public static bool HasCache(string url)
	{
		return File.Exists(cachePath(url));
	}

	// The file:// url of the cached copy
	public static string CacheUrl(string url)
	{
		return new Uri(Path.GetFullPath(cachePath(url))).AbsoluteUri;
	}

	// Failed downloads and copies read from the cache itself are not written
	public static void WriteCache(WWW www)
	{
		if (!string.IsNullOrEmpty(www.error) || www.url.StartsWith("file:") || www.bytes == null || www.bytes.Length == 0)
		{
			return;
		}
		string path = cachePath(www.url);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, www.bytes);
	}

	static string cachePath(string url)
	{
		return Path.Combine(Application.persistentDataPath, "wwwcache", WwwManager.CalculateSHA1(url, Encoding.UTF8).ToLower());
	}
}
