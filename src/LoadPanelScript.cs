using UnityEngine;
using System.Collections;
using System.IO;

public class LoadPanelScript : MonoBehaviour {
	
	public string iOSStoreURL = "https://itunes.apple.com/us/app/planet-hop/idAPP_ID?ls=1&mt=8";
	public string amazonStoreURL = "http://www.amazon.com/gp/mas/dl/android?p=com.alsatix.loopy";
	public string androidStoreURL = "http://market.android.com/details?id=com.alsatix.loopy";
	
	public void OnMoreGamesClicked()
	{
		if (AdManagerScript.isAdFree)
		{
			Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.alsatix.rubbertron");
			return;
		}
		else
		{
			// Disables the game-over buttons before the more-apps view opens.
			Camera.main.gameObject.SendMessage("AdStart");
			AdManagerScript.ShowMoreApps(Camera.main.gameObject);
		}
		Debug.Log ("MORE");
	}
	
	public void OnShareButtonClicked()
	{
		// In this mode GameOver relabels the share button "SCORES", so it opens the leaderboard.
		if (AdManagerScript.usingGameCircle && AdManagerScript.hasButtons) {
			OnBestClicked();
			return;
		}
		string shareMessage = "ZOMG! I got " + CameraOffset.score.ToString() + " in Planet Hop! Can you beat me? ";
		
		string imageName = "myImage.png";
		
		string completeImagePath = Application.persistentDataPath + "/" + imageName;
		
		// A bare file name is saved under persistentDataPath, which is the path passed to Share.
		// The file is written at the end of the frame or later, so the old one goes first.
		File.Delete(completeImagePath);
		Application.CaptureScreenshot (imageName);
		
		string storeURL;
		// Any store other than Amazon gets the Android link.
		if (AdManagerScript.IsAmazon()) {
			storeURL = amazonStoreURL;
		} else {
			storeURL = androidStoreURL;
		}
		
		shareMessage += storeURL;
		    
		StartCoroutine(ShareWhenSaved(completeImagePath, shareMessage));
		Debug.Log ("SHARE");
	}
	
	/// <summary>
	/// Shares once the new screenshot is on disk.
	/// </summary>
	private IEnumerator ShareWhenSaved(string imagePath, string shareMessage)
	{
		while (!File.Exists(imagePath)) {
			yield return null;
		}
		ImageShare.Share(imagePath, shareMessage, "Planet Hop");
	}
	
	public void OnBestClicked()
	{
		if (AdManagerScript.usingGameCircle)
		{
			
			if (AGSClient.IsServiceReady())
			{
				AGSLeaderboardsClient.ShowLeaderboardsOverlay();
			}
		}
		Debug.Log ("SCORES");
	}
		
}
