/*
 * Runs the in-game camera and the game-over flow. Each frame LateUpdate pulses the camera's z
 * offset, tilt and background blue. Catchup glides the camera to the target with a field-of-view
 * bump; AddScore updates the label. GameOver stops both planets, merges the cloud record into the
 * stored best, fades the music, and shows the game-over panel after a delay, with or without an
 * ad. While that panel is up on button-driven devices, arrow keys and the horizontal axis move a
 * highlight through buttonList and fire buttons click it.
 */
using UnityEngine;
using System.Collections;

public class CameraOffset : MonoBehaviour
{
		public Transform targetObject;
		
		public Transform planet1;
		public Transform planet2;

		/// <summary>
		/// Static values outlive scene reloads; Start resets score and gameOver on each load.
		/// </summary>
		public static int score = 0;
		/// <summary>
		/// Read from PlayerPrefs only while still 0, so later loads keep the value already in
		/// memory.
		/// </summary>
		private static int high = 0;
		/// <summary>
		/// Written by MenuScript.SyncData from cloud data; GameOver folds it into high.
		/// </summary>
		public static int cloudHigh = 0;
		public static bool gameOver = false;
		public UILabel scoreLabel;
		public UILabel recordLabel;
		
		/// <summary>
		/// Live target-minus-camera offset whose z the beat animation changes; baseOffset keeps the
		/// value from Start.
		/// </summary>
		private Vector3 preserveOffset;
		public UIPanel gameOverPanel;
		
		/// <summary>
		/// Counts down from 0.5 at beatRate per second, giving one pulse every 0.4 s at 1.25.
		/// </summary>
		private float beat = 0;
		private float beatRate = 1.25f;
		
		private Vector3 baseOffset;
		public bool moving = false;
		private Color background;
		private float baseBlue;
		private float colorBeat = 0f;
		
		private float zoomOut = 0;
		private float fieldOfView = 0;
		
		public UIButton moreButton;
		public UIButton againButton;
		public UIButton shareButton;
		
		private UIButton activeButton;
		/// <summary>
		/// Navigation order: again, share, best, more; Start fills slot 2 only after bestButton is
		/// found.
		/// </summary>
		private UIButton[] buttonList = new UIButton[4];
		
		/// <summary>
		/// Last horizontal-axis value acted on; 0 means released, so the next push acts at once.
		/// </summary>
		private float xAxisCache = 0;
		private float xAxisRepeatTimer = 0;
		
		private UIButton bestButton;
		private bool restartOnKey = false;
		
		private IEnumerator catchupRoutine;
		private IEnumerator fadeRoutine;
		
		void Start ()
		{
		    baseOffset = preserveOffset = targetObject.position - transform.position;
		    background = camera.backgroundColor;
		    baseBlue = background.b;
		    fieldOfView = camera.fieldOfView;
		    
		    buttonList[0] = againButton;
		    buttonList[1] = shareButton;
		    buttonList[3] = moreButton;
		    
		    activeButton = againButton;
		    
		    score = 0;
		    gameOver = false;
		    if (high == 0)
		    	high = PlayerPrefs.GetInt("High");
		    bestButton = recordLabel.GetComponent<UIButton>();
		    buttonList[2] = bestButton;
		    if (AdManagerScript.usingGameCircle)
		    {
		    	if (AdManagerScript.hasButtons) {
		    		bestButton.isEnabled = false;
		    		moreButton.enabled = false;
		    		moreButton.gameObject.SetActive(false);
		    	}
		    	else {
		    		bestButton.isEnabled = true;
		    	}
			}
			else
			{
		    	bestButton.isEnabled = false;
			}
		    
		}
		
		public void AddScore(int amount)
		{
			score = score + amount;
			scoreLabel.text = score.ToString();
		}
		
		public void GameOver()
		{
			gameOver = true;
			planet1.GetComponent<RotateAround>().DoSpeedChange(0);
			planet2.GetComponent<RotateAround>().DoSpeedChange(0);
			beatRate = 0f;
			
			//upgrade cloud high score
			if (cloudHigh > high)
				high = cloudHigh;
			
			if (score > high)
			{
				high = score;
				recordLabel.text = "NEW HIGH!";
				PlayerPrefs.SetInt("High", high);
				PlayerPrefs.Save();

				if (AdManagerScript.usingGameCircle)
				{
					if (AGSClient.IsServiceReady())
					{
						AGSGameDataMap data = AGSWhispersyncClient.GetGameData();
						// Synced as a "highest number", so setting a lower value should not
						// replace a higher cloud one.
						AGSSyncableNumber number = data.GetHighestNumber("myRecord");
						number.Set(high);
						number.Dispose();
						data.Dispose();
					}

				}
			}
			else
			{
				recordLabel.text = "BEST: " + high.ToString();
			}
			fadeRoutine = FadeMusic();
			StartCoroutine(fadeRoutine);
			
			if (AdManagerScript.usingGameCircle)
			{
				//post score
				if (AGSClient.IsServiceReady())
				{
					AGSLeaderboardsClient.SubmitScore("scores", score);
				}
				if (AdManagerScript.hasButtons)
				{
					shareButton.transform.GetChild (0).GetComponent<UILabel>().text = "SCORES";
				}
			}
						
			// A result of 1 takes the ad path: the panel opens, its buttons stay disabled until
			// the ad is shown, then are re-enabled.
			if (AdManagerScript.WillShowAd(ChartboostSDK.CBLocation.GameOver) == 1)
			{
				StartCoroutine(EnableRestartWithAd());
			}
			else
			{
				StartCoroutine(EnableKeyRestart());
			}
		}
		
		/// <summary>
		/// Used after an ad of type 1, so the buttons come back a second after it is shown.
		/// </summary>
		private IEnumerator TimedAdResume()
		{
			yield return new WaitForSeconds(1f);
			AdResume();
		}
				
		public void AdResume()
		{
			moreButton.isEnabled = true;
			againButton.isEnabled = true;
			shareButton.isEnabled = true;
		}
		
		public void AdStart()
		{
			moreButton.isEnabled = false;
			againButton.isEnabled = false;
			shareButton.isEnabled = false;
		}
		
		public void CleanUp()
		{
			if (fadeRoutine != null) {
				StopCoroutine(fadeRoutine);
				audio.Stop();
			}
		}
		
		private IEnumerator FadeMusic()
		{
			// Volume drops 2% per frame; from 1.0 it falls below 0.05 after about 149 frames, then
			// is zeroed and the clip stopped.
			while (audio.volume > 0f) {
				audio.volume *= 0.98f;
				yield return null;
				if (audio.volume < 0.05f) {
					audio.volume = 0f;
					audio.Stop();
				}
			}
			// Cleared so CleanUp only stops audio while a fade is still running.
			fadeRoutine = null;
		}
		
		private IEnumerator EnableRestartWithAd()
		{
			yield return new WaitForSeconds(.5f);
			gameOverPanel.gameObject.SetActive(true);
			AdStart();
			yield return new WaitForSeconds(.25f);
			int adType = AdManagerScript.ShowAd(ChartboostSDK.CBLocation.GameOver);
			if (adType == 1)
			{
				StartCoroutine(TimedAdResume());
			}
			else
			{
				yield return new WaitForSeconds(.25f);
				AdResume();
			}
			
		}
		
		private IEnumerator EnableKeyRestart()
		{
			yield return new WaitForSeconds(.5f);
			gameOverPanel.gameObject.SetActive(true);
		}
		
	
		void LateUpdate ()
		{
		    // GameOver sets beatRate to 0, freezing both the pulse and the colour cycle.
		    beat -= Time.deltaTime * beatRate;
		    colorBeat += Time.deltaTime * 3f * beatRate;
		    
			if(beat <= 0f)
		        beat = .5f;
		    else if(beat < .1f) {
		    	// Outside MoveTo the camera moves by the change in offset; during MoveTo it is
		    	// skipped, since MoveTo places the camera from preserveOffset each frame.
		    	if (!moving)
		        	transform.position -= preserveOffset;
		        preserveOffset.z = baseOffset.z + .15f*(1f - beat*10f);
		        transform.rotation = Quaternion.Euler(0,0,-2f*(1f - beat*10f));
		        if (!moving)
		        	transform.position += preserveOffset;
		    } else if (beat <= .4f && preserveOffset.z != baseOffset.z) {	    
			    if (!moving)
		        	transform.position -= preserveOffset - baseOffset;
		        preserveOffset.z = baseOffset.z;	
		        transform.rotation = Quaternion.identity;     	
            } else if (beat > .4f) {			    
	            if (!moving)
		        	transform.position -= preserveOffset;	    			    
		        preserveOffset.z = baseOffset.z + .15f*(beat - .4f)*10;
		        transform.rotation = Quaternion.Euler(0,0,-2f*(beat - .4f)*10);
		        if (!moving)
		        	transform.position += preserveOffset;
			}
			// Blue swings ±0.08 around its start value, with colorBeat moving three times as fast
			// as the beat.
			background.b = baseBlue + 0.08f * Mathf.Sin(colorBeat);
			camera.backgroundColor = background;
			
			if (restartOnKey && Input.anyKeyDown)
			{
				Application.LoadLevel("game");
			}

			if (gameOverPanel.gameObject.activeInHierarchy && AdManagerScript.hasButtons)
			{

				if (Input.GetKeyDown(KeyCode.DownArrow))
				{
					//do down
					for (int i=0; i<4; ++i)
					{
						if (buttonList[i] == activeButton)
						{
							if (SetNextActiveButton(i))
							{
								buttonList[i].SetState(UIButtonColor.State.Normal, true);
							}
							break;
						}
					}
				}
				if (Input.GetKeyDown(KeyCode.UpArrow))
				{
					//do up
					for (int i=0; i<4; ++i)
					{
						if (buttonList[i] == activeButton)
						{
							if (SetPrevActiveButton(i))
							{
								buttonList[i].SetState(UIButtonColor.State.Normal, true);
							}
							break;
						}
					}
				}
				float xDirection = Input.GetAxis("Horizontal");
				if (Mathf.Abs(xDirection) > 0.3f)
				{
					bool doAction = true;
					if (xAxisCache != 0) {
						// A held push in the same direction repeats every 0.75 s of real time; a
						// direction change acts immediately.
						if ((xAxisCache < 0 && xDirection < 0) || (xAxisCache > 0 && xDirection > 0)) {
							if (xAxisRepeatTimer > Time.realtimeSinceStartup) {
								doAction = false;
							}
						}
					}
					if (doAction) {
						xAxisCache = xDirection;
						xAxisRepeatTimer = Time.realtimeSinceStartup + .75f;
					
						if (xAxisCache < 0 ) {
							for (int i=0; i<4; ++i)
							{
								if (buttonList[i] == activeButton)
								{
									if (SetPrevActiveButton(i))
									{
										buttonList[i].SetState(UIButtonColor.State.Normal, true);
									}
									break;
								}
							}
						} else {
							for (int i=0; i<4; ++i)
							{
								if (buttonList[i] == activeButton)
								{
									if (SetNextActiveButton(i))
									{
										buttonList[i].SetState(UIButtonColor.State.Normal, true);
									}
									break;
								}
							}	
						}
					}
				}
				else
				{
					xAxisCache = 0;
				}

				// Runs every frame so the current button stays in the hover state after moves or
				// state resets.
				SetFirstActiveButton();
					
				if (Input.GetButtonDown("Fire1") ||
					Input.GetButtonDown("Fire2") ||
					Input.GetButtonDown("Fire3")) {
					// The click goes through the button's OnClick message, the same path a pointer
					// click takes.
					activeButton.SendMessage("OnClick");
				}

			}

		}
		
		private void SetFirstActiveButton()
		{
			if (activeButton.state != UIButtonColor.State.Hover) {
				activeButton.SetState(UIButtonColor.State.Hover, true);
			}
		}
		
		/// <summary>
		/// Scans forward, then wraps from index 0; e.g. from "more" (3) with "again" disabled it
		/// lands on "share" (1). Disabled buttons are skipped, and false leaves the selection
		/// unchanged.
		/// </summary>
		private bool SetNextActiveButton(int index)
		{
			for (int i=index+1; i<4; ++i)
			{
				if (buttonList[i].isEnabled && buttonList[i].enabled)
				{
					activeButton = buttonList[i];
					return true;
				}
			}
			for (int i=0; i<index; ++i)
			{
				if (buttonList[i].isEnabled && buttonList[i].enabled)
				{
					activeButton = buttonList[i];
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Mirror of SetNextActiveButton: scans backward, then wraps from index 3 down to just past
		/// index.
		/// </summary>
		private bool SetPrevActiveButton(int index)
		{
			for (int i=index-1; i>=0; --i)
			{
				if (buttonList[i].isEnabled && buttonList[i].enabled)
				{
					activeButton = buttonList[i];
					return true;
				}
			}
			for (int i=3; i>index; --i)
			{
				if (buttonList[i].isEnabled && buttonList[i].enabled)
				{
					activeButton = buttonList[i];
					return true;
				}
			}
			return false;
		}
		
		public void Catchup()
		{
			
			// Only one glide runs; a new landing restarts the glide from the camera's current
			// spot.
			if (catchupRoutine != null) {
				StopCoroutine(catchupRoutine);
			}
			catchupRoutine = MoveTo(targetObject);
			StartCoroutine(catchupRoutine);
		}
		
		private IEnumerator MoveTo(Transform target)
		{
			moving = true;
			var time = 0.0f;
			// The target point the camera currently corresponds to; the glide runs from here to
			// the new target.
			var start = transform.position + preserveOffset;
			var progress = start;
			var viewBump = 30f;
			// Ends only once time reaches 1 and progress equals the target's position, which is
			// read live each frame.
			while(time < 1.0f || progress != target.position)
			{
	            if (time <= .5f) {
	            	if (zoomOut < .5f) {
						zoomOut += Time.deltaTime;
					}
	            } else if (time - Time.deltaTime <= .5f) {
	            	Vector3 gap = planet1.position - planet2.position;
	            	var newFieldOfView = 60f + ((gap.magnitude - 1.8f) * 5f);
	            	viewBump -= (newFieldOfView - fieldOfView);
					fieldOfView = newFieldOfView;
	            } else if (zoomOut > 0) {
					zoomOut -= Time.deltaTime;
					if (zoomOut < 0) {
						zoomOut = 0;
					}
	            }
	            time += Time.deltaTime;
	            if (time > 1.0f) {
	            	time = 1.0f;
	            }
				// Sine easing is fast at first and slows near the end; at t = 0.5 it is about 71%
				// of the way.
				progress = Vector3.Slerp(start, target.position, Mathf.Sin(time * Mathf.PI * 0.5f));
			    transform.position = progress - preserveOffset;
			    this.camera.fieldOfView = fieldOfView + zoomOut * viewBump;
				yield return null;
			}
			this.camera.fieldOfView = fieldOfView;
			moving = false;
			catchupRoutine = null;
		}
}
