/*
 * Drives the game's scenes frame by frame through Host, then checks labels, components,
 * PlayerPrefs and the console text. The constructor gives each test a fresh temp folder as
 * PERSISTENT_DATA_PATH and captures Console output. Restart then clears the game's statics, so
 * each test starts as a new run while saved data stays on disk. The helpers build on each other:
 * Play opens the menu and taps into the game, then Hop or Miss times the next tap to land or to
 * fly off. Tests run one at a time because they share statics, environment variables and Console.
 */
using System;
using System.IO;
using System.Reflection;
using ChartboostSDK;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes on the stand-in engine, as the start command does, each test from a
/// fresh start in a temp data folder.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// Collects everything the game writes to Console; tests look in it for share texts, URLs and
	/// ad messages.
	/// </summary>
	private readonly StringWriter output = new StringWriter();
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own folder, which Dispose
	/// deletes.
	/// </summary>
	private readonly string data = Directory.CreateTempSubdirectory().FullName;

	public GameTests()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		// Cleared so that a model set by an earlier test doesn't carry over; tests that need one
		// set it themselves.
		Environment.SetEnvironmentVariable("DEVICE_MODEL", null);
		Console.SetOut(output);
		Restart();
	}

	public void Dispose() { Directory.Delete(data, true); }

	/// <summary>As a new run of the program: the engine and the game's statics anew, the data kept.</summary>
	private static void Restart()
	{
		Host.Reset();
		// Walks every type in CameraOffset's assembly and resets its static fields: value types go
		// to their default (0, false) and references to null, so CameraOffset.gameOver starts
		// false again. Readonly and const fields are skipped.
		foreach (Type type in typeof(CameraOffset).Assembly.GetTypes())
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsInitOnly && !field.IsLiteral)
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
	}

	/// <summary>The menu, and a tap once adScene is in: the game is live after the next frame.</summary>
	private static void Play(bool adFree = false, bool buttons = false, bool gameCircle = false)
	{
		Scenes.Register(adFree, buttons, gameCircle);
		Host.Load("menu");
		// This frame runs before the tap, and Tap then runs one more frame with the touch set.
		Run(1);
		Tap();
	}

	private static void Run(int frames)
	{
		for (int i = 0; i < frames; i++)
			Host.Frame();
	}

	private static void Tap()
	{
		// Set before the frame runs, so that frame reads the tap.
		Input.touch = true;
		Run(1);
	}

	/// <summary>Lands on planet2: the tap that the example's values time for it.</summary>
	private static void Hop()
	{
		// The timing this helper uses (20 frames, a tap, then 30 frames) gives a score of 1 and
		// the jumper attached to planet2, as the hop test checks.
		Run(20);
		Tap();
		Run(30);
	}

	/// <summary>A tap at once from planet1 flies off into space; runs until game over.</summary>
	private static void Miss()
	{
		Run(1);
		Tap();
		// Runs one frame at a time, so the checks that follow see the very first frame of game
		// over.
		while (!CameraOffset.gameOver)
			Run(1);
	}

	private static T Get<T>(string name) where T : Component { return Host.Find(name).GetComponent<T>(); }

	[Fact]
	public void MenuShowsButtonCaptionAndStartsTheGame()
	{
		// With this model and buttons registered, the menu shows the button caption and Fire1
		// starts the game.
		Environment.SetEnvironmentVariable("DEVICE_MODEL", "Amazon AFTB");
		Scenes.Register(false, true, false);
		Host.Load("menu");
		Run(1);
		Assert.Equal("PUSH BUTTON TO PLAY", Get<UILabel>("caption").text);
		Input.buttons.Add("Fire1");
		// The first frame takes the press and the second brings the game live.
		Run(2);
		Assert.NotNull(Host.Find("jumper"));
		Assert.Equal("0", Get<UILabel>("score").text);
	}

	[Fact]
	public void HopScoresDocksAndSwapsTheOrbitsWhileTheCameraFollows()
	{
		Play();
		Transform view = Host.Find("camera").transform;
		// Starts below any expected z, so the maximum over 20 frames shows how far the camera
		// pushes in (-9.9 to -9.85). The camera then settles back at -10.
		float pushed = -20f;
		for (int i = 0; i < 20; i++)
		{
			Run(1);
			pushed = Math.Max(pushed, view.position.z);
		}
		Assert.InRange(pushed, -9.9f, -9.85f);
		Assert.Equal(-10f, view.position.z, 3);
		Tap();
		Run(30);
		RotateAround planet1 = Get<RotateAround>("planet1"), planet2 = Get<RotateAround>("planet2");
		Assert.Equal("1", Get<UILabel>("score").text);
		Assert.Same(planet2.transform, Get<KeepRelativePosition>("jumper").relativeObject);
		Assert.True(planet2.spread < 0f, "a quick hop onto a far planet pulls it in");
		// After 90 frames the easings are done: planet2 has stopped with a spread of 0.1, and
		// planet1 turns at a speed of 4 to 6 either way.
		Run(90);
		Assert.Equal(0f, planet2.speed);
		Assert.Equal(0.1f, planet2.spread);
		Assert.InRange(Math.Abs(planet1.speed), 4f, 6f);
		Assert.False(view.GetComponent<CameraOffset>().moving);
		Assert.InRange(view.camera.fieldOfView, 60.5f, 61.5f);
		// Two easings at once: the newer sets the speed, though the older lasts longer half the time.
		for (int i = 0; i < 10; i++)
		{
			planet2.DoSpeedChange(5f);
			planet2.DoSpeedChange(0f);
			Run(60);
			Assert.Equal(0f, planet2.speed);
		}
		// Quick hops to and fro: a pull not yet undone keeps the spread it saved.
		foreach (RotateAround planet in new[] { planet1, planet2, planet1, planet2 })
		{
			Tap();
			// Puts the jumper on the planet by hand, so the next frame counts it as a landing:
			// four landings, one frame apart.
			Host.Find("jumper").transform.position = planet.transform.position;
			Run(1);
		}
		Run(90);
		Assert.Equal(0.1f, planet2.spread);
	}

	[Fact]
	public void MissEndsTheGameKeepsTheRecordAndFadesTheMusic()
	{
		Play(adFree: true);
		Hop();
		Transform planet1 = Host.Find("planet1").transform, planet2 = Host.Find("planet2").transform, jumper = Host.Find("jumper").transform;
		// The direction from planet2 to the jumper at landing. The loop waits until the direction
		// to planet1 lines up with it, with a dot product of 0.9 or more in x and y.
		Vector3 facing = Vector3.Normalize(jumper.position - planet2.position), toward;
		Run(60);
		do
		{
			Run(1);
			toward = Vector3.Normalize(planet1.position - planet2.position);
		} while (toward.x * facing.x + toward.y * facing.y < 0.9f);
		// planet1 has just passed over the jumper and goes on away from it.
		Run(10);
		// Tapping here sends the jumper out while planet1 moves away, so it misses.
		Tap();
		while (!CameraOffset.gameOver)
			Run(1);
		Assert.Equal("NEW HIGH!", Get<UILabel>("record").text);
		Assert.Equal(1, PlayerPrefs.GetInt("High"));
		// The panel turns on exactly 30 frames after game over: it is still off at 29 and on at
		// 30.
		Run(29);
		Assert.False(Host.Find("panel").activeSelf);
		Run(1);
		Assert.True(Host.Find("panel").activeSelf);
		Run(150);
		Assert.Equal(0f, Get<RotateAround>("planet1").speed);
		Assert.Equal(0f, Get<RotateAround>("planet2").speed);
		AudioSource music = Get<AudioSource>("camera");
		Assert.Equal(0f, music.volume);
		Assert.False(music.isPlaying);

		// Restart keeps the data folder, so the saved High of 1 comes back as BEST: 1.
		Restart();
		Play();
		Miss();
		Assert.Equal("BEST: 1", Get<UILabel>("record").text);
	}

	[Fact]
	public void AgainReloadsTheGameAndStopsTheFade()
	{
		Play(adFree: true);
		Miss();
		Run(30);
		AudioSource music = Get<AudioSource>("camera");
		Scenes.Click("again");
		// Read right after the click; the next frame must leave it unchanged, which shows the fade
		// stopped when the game reloaded.
		float volume = music.volume;
		Assert.False(music.isPlaying);
		Run(1);
		Assert.Equal(volume, music.volume);
		Assert.Equal("0", Get<UILabel>("score").text);
		Assert.False(Host.Find("panel").activeSelf);
		// Looked up again after the reload, the camera's music is back at full volume.
		Assert.Equal(1f, Get<AudioSource>("camera").volume);
	}

	[Fact]
	public void ShareSavesTheScreenshotAndSharesTheStoreLink()
	{
		Play(adFree: true);
		Miss();
		Run(30);
		Scenes.Click("share");
		// The screenshot is written at the frame's end: the share waits for it, the old one too.
		Assert.DoesNotContain("Share", output.ToString());
		Run(2);
		Assert.True(File.Exists(Path.Combine(data, "myImage.png")));
		LoadPanelScript panel = Get<LoadPanelScript>("panel");
		Assert.Contains("I got 0 in", output.ToString());
		Assert.Contains("Can you beat me? " + panel.androidStoreURL + " [" + data, output.ToString());
		// Changing the model between shares makes the second share use the other store URL.
		Environment.SetEnvironmentVariable("DEVICE_MODEL", "Amazon KFTT");
		Scenes.Click("share");
		Assert.DoesNotContain(panel.amazonStoreURL, output.ToString());
		Run(2);
		Assert.Contains("Can you beat me? " + panel.amazonStoreURL, output.ToString());
	}

	[Fact]
	public void GameCircleMergesTheCloudRecordSubmitsAndShowsTheLeaderboard()
	{
		// Sets the cloud's highest number to 5 before the game starts, so a run that scores 0
		// still shows BEST: 5.
		AGSWhispersyncClient.GetGameData().GetHighestNumber("myRecord").Set(5);
		Play(adFree: true, gameCircle: true);
		Miss();
		Assert.Equal("BEST: 5", Get<UILabel>("record").text);
		Run(30);
		Scenes.Click("record");
		Assert.Contains("Leaderboard scores: 0", output.ToString());
	}

	[Fact]
	public void MoreOpensTheStoreWhenAdFreeElseTheMoreAppsPage()
	{
		Play(adFree: true);
		Miss();
		Run(30);
		Scenes.Click("more");
		Assert.Contains("OpenURL http://www.amazon.com/gp/mas/dl/android?p=", output.ToString());

		Restart();
		bool enabledWhileOpen = true;
		// Records whether again is enabled at the moment the more-apps view closes. The starting
		// true makes the assert fail if the handler never runs.
		Chartboost.didCloseMoreApps += location => enabledWhileOpen = Get<UIButton>("again").isEnabled;
		Play();
		Miss();
		Run(120);
		Scenes.Click("more");
		Assert.Contains("Chartboost more apps", output.ToString());
		Assert.False(enabledWhileOpen);
		Assert.True(Get<UIButton>("again").isEnabled);
	}

	[Fact]
	public void AdAtGameOverKeepsTheButtonsDisabledUntilItEnds()
	{
		Play();
		Miss();
		// 104 frames after the miss, the ad is showing and again stays disabled. One frame later
		// it has ended and the button is enabled.
		Run(104);
		Assert.True(Host.Find("panel").activeSelf);
		Assert.Contains("Chartboost interstitial at Game Over", output.ToString());
		Assert.False(Get<UIButton>("again").isEnabled);
		Run(1);
		Assert.True(Get<UIButton>("again").isEnabled);
	}

	[Fact]
	public void ButtonsMoveOverEnabledButtonsWrapAndPress()
	{
		Environment.SetEnvironmentVariable("DEVICE_MODEL", "Amazon AFTB");
		Play(adFree: true, buttons: true);
		Miss();
		Run(31);
		// Gives the name of the one button in Hover, or null. Pressing down goes again, share,
		// more and wraps back to again, passing over record.
		Func<string> highlighted = () => Array.Find(new[] { "again", "share", "record", "more" }, name => Get<UIButton>(name).state == UIButtonColor.State.Hover);
		Assert.Equal("again", highlighted());
		foreach (string expected in new[] { "share", "more", "again" })
		{
			Input.keys.Add(KeyCode.DownArrow);
			Run(1);
			Assert.Equal(expected, highlighted());
		}
		Input.keys.Add(KeyCode.UpArrow);
		Run(1);
		Assert.Equal("more", highlighted());
		// Left moves one step back, from more to share; a second -1 leaves share highlighted.
		Input.axes["Horizontal"] = -1f;
		Run(1);
		Assert.Equal("share", highlighted());
		Input.axes["Horizontal"] = -1f;
		Run(1);
		Assert.Equal("share", highlighted());
		Input.buttons.Add("Fire1");
		Run(1);
		Assert.Contains("SHARE", output.ToString());
	}

	[Fact]
	public void RainbowCaptionTurnsItsHueAndKeepsItsAlpha()
	{
		Scenes.Register(true, false, false);
		Host.Load("menu");
		HSVObjects rainbow = Get<HSVObjects>("caption");
		// At this speed each frame turns the hue a third of the way round: green, then blue, then
		// red. Saturation 0.5 and value 0.8 give channels of 0.8 and 0.8 × (1 − 0.5) = 0.4.
		rainbow.m_hueShiftSpeed = 7200f;
		rainbow.m_alpha = 0.5f;
		rainbow.m_saturation = 0.5f;
		rainbow.m_value = 0.8f;
		foreach (float[] rgb in new[] { new[] { 0.4f, 0.8f, 0.4f }, new[] { 0.4f, 0.4f, 0.8f }, new[] { 0.8f, 0.4f, 0.4f } })
		{
			Run(1);
			Color color = Get<UILabel>("caption").color;
			Assert.Equal(rgb, new[] { color.r, color.g, color.b }, (a, b) => Math.Abs(a - b) < 1e-3f);
			Assert.Equal(0.5f, color.a);
		}
	}

	[Fact]
	public void PromoWalksItsStages()
	{
		Scenes.Register(false, false, false);
		Host.Load("game_promo");
		GameObject promo = Host.Find("promo");
		// Each NextPromo or PromoKeyPressed moves the promo one stage on. Stages 3 to 5 show
		// together, and one frame after leaving them the score shows again.
		promo.SendMessage("NextPromo");
		Assert.True(Host.Find("promo1").activeSelf);
		Assert.False(Host.Find("score").activeSelf);
		promo.SendMessage("NextPromo");
		promo.SendMessage("PromoKeyPressed");
		Assert.False(Host.Find("promo2").activeSelf);
		Assert.True(Host.Find("promo3").activeSelf && Host.Find("promo4").activeSelf && Host.Find("promo5").activeSelf);
		promo.SendMessage("PromoKeyPressed");
		Run(1);
		Assert.False(Host.Find("promo3").activeSelf);
		Assert.True(Host.Find("score").activeSelf);
	}
}
