/*
 * Stand-in for the SponsorPay offer-wall plug-in (namespace SponsorPay). No offer wall can be
 * reached here: launching it is only logged, and no offer can be completed, so a request for new
 * coins reports a delta of 0.
 */
using System;
using UnityEngine;

namespace SponsorPay
{
	public class RequestError
	{
	}

	public class SponsorPayPlugin
	{
		public event Action<double, string> OnDeltaOfCoinsReceived;
		public event Action<RequestError> OnDeltaOfCoinsRequestFailed;
		public event Action<string> OnOfferWallResultReceived;

		public void Start(string appId, string userId, string securityToken)
		{
			Debug.Log("SponsorPay started for " + userId);
		}

		public void RequestNewCoins()
		{
			RequestNewCoins(null);
		}

		public void RequestNewCoins(string currencyName)
		{
			if (OnDeltaOfCoinsReceived != null)
				OnDeltaOfCoinsReceived(0, "");
		}

		public void LaunchOfferWall(string currencyName)
		{
			Debug.Log("SponsorPay offer wall launched for " + currencyName);
		}
	}

	public class SponsorPayPluginMonoBehaviour : MonoBehaviour
	{
		public static SponsorPayPlugin PluginInstance = new SponsorPayPlugin();
	}
}
