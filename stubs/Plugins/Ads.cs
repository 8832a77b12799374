// Stand-in for the Chartboost ads plugin: interstitials are cached at once and shown at once, each showing printing "AD: ...".
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Chartboost
{
	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string> didFailToCacheInterstitialEvent;
	public static event Action<string> didFinishInterstitialEvent;

	static bool mStarted;
	static HashSet<string> mCached = new HashSet<string>();

	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession)
	{
		mStarted = true;
	}

	/// <summary>Caches an interstitial for the location; before init it fails.</summary>
	public static void cacheInterstitial(string location)
	{
		if (!mStarted) {
			if (didFailToCacheInterstitialEvent != null) didFailToCacheInterstitialEvent(location);
			return;
		}
		mCached.Add(location);
		if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
	}

	public static bool hasCachedInterstitial(string location)
	{
		return mCached.Contains(location);
	}

	/// <summary>Shows the interstitial (using up the cached one) and closes it, raising didFinishInterstitialEvent.</summary>
	public static void showInterstitial(string location)
	{
		mCached.Remove(location);
		EngineLoop.Print("AD: interstitial " + location);
		if (didFinishInterstitialEvent != null) didFinishInterstitialEvent("closed");
	}

	internal static void Clear()
	{
		mStarted = false;
		mCached.Clear();
		didCacheInterstitialEvent = null;
		didFailToCacheInterstitialEvent = null;
		didFinishInterstitialEvent = null;
	}
}
