/*
 * Stand-in for the Heyzap ads plug-in (HeyzapAds, HZInterstitialAd): no ad network here, so each
 * call is only logged.
 */
using UnityEngine;

public class HeyzapAds
{
	public const int FLAG_NO_OPTIONS = 0;

	public static void start(int flags)
	{
		Debug.Log("HeyzapAds.start");
	}
}

public class HZInterstitialAd
{
	public static void show(string tag)
	{
		Debug.Log("HZInterstitialAd.show " + tag);
	}
}
