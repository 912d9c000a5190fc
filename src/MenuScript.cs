/*
 * Menu scene setup: loads the ad scene or an ad-free substitute and sets the static
 * AdManagerScript flags. It can start the leaderboard and cloud-data client, whose data handler
 * feeds CameraOffset.cloudHigh. Any touch loads the game.
 */
using UnityEngine;

public class MenuScript : MonoBehaviour {

	public bool isAdFree = false;
	public Transform adManagerSurrogate;
	public bool hasButtons = false;
	public UILabel playCaption;
	public bool startGameCircle = false;
	public Transform gameCirclePrefab;
	
	// Use this for initialization
	void Start () {
		if (isAdFree)
		{
			Instantiate(adManagerSurrogate);
			AdManagerScript.isAdFree = true;
		}
		else
		{
			Application.LoadLevelAdditiveAsync("adScene");
		}
		// Button mode needs both the inspector flag and a device model with this prefix.
		if (hasButtons && SystemInfo.deviceModel.StartsWith("Amazon AFT")) {
			playCaption.text = "PUSH BUTTON TO PLAY";
			AdManagerScript.hasButtons = true;
		}
		if (startGameCircle)
		{
			Instantiate(gameCirclePrefab);
			AdManagerScript.usingGameCircle = true;
			
			// Handlers are attached before Init so the ready event is not missed.
			AGSClient.ServiceReadyEvent += serviceReadyHandler;
			AGSClient.ServiceNotReadyEvent += serviceNotReadyHandler;
			
			bool shouldSettleConflictsInPublicCloud = true;
			bool shouldSortConflictsByGameCircleBeforeUpload = true;
			AGSClient.Init(shouldSettleConflictsInPublicCloud, false, shouldSortConflictsByGameCircleBeforeUpload);
			
			// The same reader runs when the service becomes ready and whenever new cloud data
			// arrives.
			AGSWhispersyncClient.OnNewCloudDataEvent += SyncData;

		}
	}
	
	private static void serviceNotReadyHandler(string error)
	{
		Debug.Log ("Service is not ready");
	}
	
	private static void serviceReadyHandler()
	{
	    SyncData();
	}
	
	private static void SyncData()
	{
		
		AGSGameDataMap data = AGSWhispersyncClient.GetGameData();
		if (data != null)
	    {
	        AGSSyncableNumber number = data.GetHighestNumber("myRecord");
	        // Only stored here; GameOver compares it with the local best.
	        CameraOffset.cloudHigh = number.AsInt();
	        number.Dispose();
	        data.Dispose();
	        Debug.Log ("Set Record" + CameraOffset.cloudHigh.ToString());
	    }
	}
				
	// Update is called once per frame
	void Update () {
		if (AdManagerScript.AnyTouchInput()) {
			Application.LoadLevel("game");
			return;
		}
	}
}
