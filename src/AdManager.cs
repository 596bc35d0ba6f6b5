/*
 * Shows ads through the Chartboost, PlayHaven and Vungle bindings, each gated by a private flag.
 * As set, Chartboost and Vungle are on and PlayHaven is off. The first instance to wake becomes
 * the static singleton. The SDKs are initialised each time the component is enabled, and
 * interstitial requests are limited to one per 30 seconds of game time.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
	public static AdManager singleton;

	private bool doChartboost = true;

	private bool doPlayhaven;

	/// <summary>
	/// Seconds of Time.time that must pass between two interstitial requests.
	/// </summary>
	private float refractoryPeriod = 30f;

	private float lastTimeInterstitial;

	private bool doVungle = true;

	private void Awake()
	{
		// Later instances leave the singleton as it is, but they still run Init when enabled.
		if (singleton == null)
		{
			singleton = this;
		}
	}

	private void OnEnable()
	{
		Init();
	}

	private void Init()
	{
		if (doChartboost)
		{
			Debug.Log("Chartboost init");
			Chartboost.CBBinding.init();
		}
		if (doVungle)
		{
			Debug.Log("Vungle init");
			VungleAndroid.init("YOUR_VUNGLE_APP_ID");
		}
	}

	public void ShowInterstitial()
	{
		// lastTimeInterstitial starts at 0, so calls in the first 30 seconds are ignored. After a
		// show at t=31, the next one can go out at t=61. Video ads are not throttled.
		if (Time.time - lastTimeInterstitial >= refractoryPeriod)
		{
			lastTimeInterstitial = Time.time;
			if (doPlayhaven)
			{
				Debug.Log("Show Playhaven Interstitial!");
				// Needs a PlayHavenContentRequester on this same GameObject.
				PlayHavenContentRequester requester = GetComponent<PlayHavenContentRequester>();
				requester.placement = "ad";
				requester.Request();
			}
			if (doChartboost)
			{
				Debug.Log("Show Chartboost Interstitial!");
				Chartboost.CBBinding.showInterstitial("interstitial");
			}
		}
	}

	public void ShowVideoAd()
	{
		if (doVungle)
		{
			Debug.Log("Showing Vungle Non-Incentivized Video Ad");
			VungleAndroid.displayAdvert();
		}
	}
}
