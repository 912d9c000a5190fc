using UnityEngine;
using ChartboostSDK;

/// <summary>
/// Carried by the object of scene "adScene", or by the ad-free surrogate. Its state is static, so it
/// survives scene loads. It answers the game's questions about ads, the store and input.
/// </summary>
public class AdManagerScript : MonoBehaviour {

	public static bool isAdFree = false;
	public static bool hasButtons = false;
	public static bool usingGameCircle = false;
	
	/// <summary>
	/// Gets "AdResume" when the more-apps page closes.
	/// </summary>
	private static GameObject moreAppsCaller;

	void Start () {
		// Caches the GameOver interstitial so that a later game over finds one ready.
		if (!isAdFree)
		{
			Chartboost.didCloseMoreApps += MoreAppsClosed;
			Chartboost.cacheInterstitial(CBLocation.GameOver);
		}
	}
	
	/// <summary>
	/// 1 when an interstitial is ready at location and the game isn't ad-free, else 0.
	/// </summary>
	public static int WillShowAd(CBLocation location)
	{
		if (!isAdFree && Chartboost.hasInterstitial(location))
			return 1;
		return 0;
	}
	
	/// <summary>
	/// Shows the interstitial ready at location, asks for the next one and returns 1; returns 0 when
	/// none is ready.
	/// </summary>
	public static int ShowAd(CBLocation location)
	{
		if (WillShowAd(location) == 1)
		{
			Chartboost.showInterstitial(location);
			Chartboost.cacheInterstitial(location);
			return 1;
		}
		return 0;
	}
	
	public static void ShowMoreApps(GameObject caller)
	{
		moreAppsCaller = caller;
		Chartboost.showMoreApps(CBLocation.GameOver);
	}
	
	private static void MoreAppsClosed(CBLocation location)
	{
		if (moreAppsCaller != null)
		{
			moreAppsCaller.SendMessage("AdResume");
			moreAppsCaller = null;
		}
	}
	
	/// <summary>
	/// Amazon's device models start with "Amazon".
	/// </summary>
	public static bool IsAmazon()
	{
		return SystemInfo.deviceModel.StartsWith("Amazon");
	}
	
	/// <summary>
	/// A touch going down; with hasButtons, any key or button going down too.
	/// </summary>
	public static bool AnyTouchInput()
	{
		return Input.GetMouseButtonDown(0) || (hasButtons && Input.anyKeyDown);
	}
}
