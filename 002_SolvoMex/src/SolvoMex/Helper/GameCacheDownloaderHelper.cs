/*
 * Manages lists of background resource downloaders and prepares requests that go through a
 * download proxy. StopDownloaderList stops and empties a whole list. CleanDownloaderList removes
 * only finished or stalled downloaders, and clears the entries they resolved from the shared
 * NeedDownloadResource map under the caller's lock. HandleUrlAndHeaderByDownloadProxyServer
 * rewrites the target URL and request headers in place when a proxy config is given.
 */
using Microsoft.Extensions.Primitives;
using SolvoMex.Global;
using SolvoMex.Lib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace SolvoMex.Helper;

internal class GameCacheDownloaderHelper
{
	public GameCacheDownloaderHelper()
	{
	}

	/// <summary>
	/// Stops each downloader and ignores any failure from Stop; a null or empty list is left as it
	/// is.
	/// </summary>
	public static void StopDownloaderList(List<BackgroundResourceDownloader> DownloaderList)
	{
		if (DownloaderList != null && DownloaderList.Count > 0)
		{
			List<BackgroundResourceDownloader> list = new List<BackgroundResourceDownloader>();
			foreach (BackgroundResourceDownloader Downloader in DownloaderList)
			{
				try
				{
					Downloader.Stop();
				}
				catch
				{
				}
				// Removal waits for a second loop because changing a List inside its own foreach
				// throws.
				list.Add(Downloader);
			}
			foreach (BackgroundResourceDownloader item in list)
			{
				DownloaderList.Remove(item);
			}
			list.Clear();
		}
	}

	public static List<BackgroundResourceDownloader> CleanDownloaderList(List<BackgroundResourceDownloader> DownloaderList, int DownloaderTimeout, Lock ThreadLocker_NeedDownloadResource, Dictionary<string, DownloadResourceInfo> NeedDownloadResource)
	{
		List<BackgroundResourceDownloader> resolvedDownloaders = new List<BackgroundResourceDownloader>();
		if (DownloaderList.Count > 0)
		{
			List<BackgroundResourceDownloader> collectedDownloaders = new List<BackgroundResourceDownloader>();
			foreach (BackgroundResourceDownloader Downloader in DownloaderList)
			{
				// A downloader is collected if its thread has ended or it got no data for more
				// than DownloaderTimeout minutes; with a timeout of 5, data last seen 6 minutes
				// ago qualifies.
				if (!Downloader.WorkThreadRunning || (DateTime.Now - Downloader.LastGetDataTime).TotalMinutes > DownloaderTimeout)
				{
					try
					{
						Downloader.Stop();
					}
					catch
					{
					}
					collectedDownloaders.Add(Downloader);
					// Only a downloader whose file exists or that was marked not found clears its
					// key and is returned; a stalled one is dropped from the list but keeps its
					// NeedDownloadResource entry.
					if (System.IO.File.Exists(Downloader._LocalFilePath) || Downloader.FileNotFound)
					{
						lock (ThreadLocker_NeedDownloadResource)
						{
							NeedDownloadResource.Remove(Downloader.DownloaderObjectKey);
						}
						resolvedDownloaders.Add(Downloader);
					}
				}
			}
			foreach (BackgroundResourceDownloader item in collectedDownloaders)
			{
				DownloaderList.Remove(item);
			}
			collectedDownloaders.Clear();
		}
		return resolvedDownloaders;
	}

	public static void HandleUrlAndHeaderByDownloadProxyServer(DownloadProxyConfig DownloadProxyServer, ref Uri url, Dictionary<string, StringValues> RequestHeaders, Dictionary<string, string> ResponseSetExHeaders, UrlRewriteMode PermanentCacheType = UrlRewriteMode.None, string PermanentCacheKey = "")
	{
		if (DownloadProxyServer != null)
		{
			// Adds the query-server path to the front of UserName, with an extra underscore in
			// Always mode, unless UserName already starts with that path.
			if (PermanentCacheType != UrlRewriteMode.None)
			{
				if (!DownloadProxyServer.UserName.StartsWith("/" + Config.QueryServerPath + "/"))
				{
					// Works on the result of Clone() so the prefixed UserName is not written into
					// the caller's config.
					DownloadProxyServer = DownloadProxyServer.Clone();
					if (PermanentCacheType == UrlRewriteMode.Normal)
					{
						DownloadProxyServer.UserName = "/" + Config.QueryServerPath + "/" + DownloadProxyServer.UserName;
					}
					else if (PermanentCacheType == UrlRewriteMode.Always)
					{
						DownloadProxyServer.UserName = "/" + Config.QueryServerPath + "/_" + DownloadProxyServer.UserName;
					}
				}
			}
			if (DownloadProxyServer.UserName.StartsWith("/" + Config.QueryServerPath + "/"))
			{
				// With the query-server path, If-Modified-Since is removed unless the request also
				// carries If-Match.
				if (!RequestHeaders.ContainsKey("If-Match"))
				{
					RequestHeaders.Remove("If-Modified-Since");
				}
			}
			string text = url.Query;
			if (!string.IsNullOrEmpty(PermanentCacheKey))
			{
				// Appends the permanent key to any existing query; "?a=1" with key "x" becomes
				// "?a=1&" plus the configured parameter name and "=x", and an empty query starts
				// with "?".
				text = text + (string.IsNullOrEmpty(text) ? "?" : "&") + Config.QueryServerPermanentKey + "=" + WebUtility.UrlEncode(PermanentCacheKey);
			}
			url = new Uri(DownloadProxyServer.BuildUrl(url.AbsolutePath, text));
			RequestHeaders.Remove("Host");
			RequestHeaders.Remove("Origin");
			// Referer is copied to OriginReferer first, because the next step drops it for any
			// proxy type other than Proxy.
			if (RequestHeaders.TryGetValue("Referer", out var value))
			{
				ResponseSetExHeaders["OriginReferer"] = value.ToString();
			}
			if (!(DownloadProxyServer.ProxyType == ProxyKind.Proxy))
			{
				RequestHeaders.Remove("Referer");
			}
		}
	}
}
