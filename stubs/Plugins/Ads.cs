// Stand-ins for the ad SDKs (Chartboost, Vungle, PlayHaven) and the Google Universal Analytics plug-in: ad and
// analytics services are not rebuilt here. Each prints what it is asked and shows nothing.
using UnityEngine;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init() => Debug.Log("[Chartboost] init");

		public static void showInterstitial(string location) => Debug.Log("[Chartboost] show interstitial " + location);
	}
}

public static class VungleAndroid
{
	public static void init(string appId) => Debug.Log("[Vungle] init " + appId);

	public static void displayAdvert() => Debug.Log("[Vungle] display video ad");
}

public class PlayHavenContentRequester : MonoBehaviour
{
	public string placement;

	public void Request() => Debug.Log("[PlayHaven] request " + placement);
}

public class GoogleUniversalAnalytics
{
	public static GoogleUniversalAnalytics Instance { get; } = new GoogleUniversalAnalytics();

	public void sendEventHit(string eventCategory, string eventAction) => Debug.Log("[analytics] event " + eventCategory + ": " + eventAction);
}
