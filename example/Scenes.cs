/*
 * Builds each scene's live objects for Host from the game's scripts and fills the fields that
 * those scripts read. Register stores one builder per scene name, and Host.Load runs it, after
 * clearing the live objects unless the load is additive. Menu, Game and Promo create objects and
 * wire references between them, and Promo builds on Game's objects. Click passes a tap to a button
 * only when the button is live and enabled.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's part that Unity's scene files would play: each scene's objects, built from the game's
/// scripts with the references that their fields need, and a tap on a button.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must run before the first Host.Load, which looks the scene up by name; the menu builder
	/// keeps these three flags for every later rebuild of "menu".
	/// </summary>
	public static void Register(bool adFree, bool buttons, bool gameCircle)
	{
		Host.Register("menu", () => Menu(adFree, buttons, gameCircle));
		Host.Register("adScene", () => new GameObject("AdManager", typeof(AdManagerScript)));
		Host.Register("game", Game);
		Host.Register("game_promo", Promo);
	}

	/// <summary>A tap on a button, as NGUI does it: a hidden or disabled button takes none.</summary>
	public static void Click(string name)
	{
		GameObject button = Host.Find(name);
		// activeInHierarchy follows the parent chain, so buttons under the hidden game-over panel
		// take no tap until the panel is shown.
		if (button.activeInHierarchy && button.GetComponent<UIButton>().isEnabled)
			button.SendMessage("OnClick");
	}

	private static void Menu(bool adFree, bool buttons, bool gameCircle)
	{
		UILabel caption = Label("caption", "TAP TO PLAY", null);
		HSVObjects rainbow = caption.gameObject.AddComponent<HSVObjects>();
		rainbow.m_hueShiftSpeed = 90f;
		rainbow.m_alpha = 1f;
		rainbow.m_saturation = 1f;
		rainbow.m_value = 1f;
		MenuScript menu = new GameObject("menu", typeof(MenuScript)).GetComponent<MenuScript>();
		menu.isAdFree = adFree;
		menu.hasButtons = buttons;
		menu.startGameCircle = gameCircle;
		menu.playCaption = caption;
		// Host.Prefab takes these objects out of the live list, so their scripts get no Start or
		// Update; they exist only for Instantiate to copy.
		menu.adManagerSurrogate = Host.Prefab("AdManager", typeof(AdManagerScript)).transform;
		menu.gameCirclePrefab = Host.Prefab("GameCircleManager").transform;
	}

	private static void Game()
	{
		GameObject planet1 = Sphere("planet1", new Vector3(0f, 0f, 0f), 0.5f, typeof(RotateAround));
		GameObject planet2 = Sphere("planet2", new Vector3(2f, 0f, 0f), 0.5f, typeof(RotateAround));
		// The jumper starts on planet1's surface: it is 0.61 from the centre, the sum of the radii
		// 0.5 and 0.11.
		GameObject jumper = Sphere("jumper", new Vector3(0f, 0.61f, 0f), 0.11f, typeof(Propel), typeof(KeepRelativePosition), typeof(Rigidbody), typeof(AudioSource));
		Orbit(planet1, planet2, jumper, 0f);
		Orbit(planet2, planet1, jumper, 3f);
		Propel propel = jumper.GetComponent<Propel>();
		propel.launchSound = new AudioClip("launch");
		propel.landSound = new AudioClip("land");
		// One gameOver clip serves as Propel's game-over sound and as the AudioSource's clip.
		propel.gameOverSound = jumper.GetComponent<AudioSource>().clip = new AudioClip("gameOver");
		jumper.GetComponent<KeepRelativePosition>().relativeObject = planet1.transform;

		UILabel score = Label("score", "0", null);
		GameObject panel = new GameObject("panel", typeof(UIPanel), typeof(LoadPanelScript));
		// Hiding the panel also hides its children (record, again, share, more), because their
		// activeInHierarchy checks the parent.
		panel.SetActive(false);
		LoadPanelScript handlers = panel.GetComponent<LoadPanelScript>();
		UILabel record = Label("record", "", panel.transform);
		// A UIButton on the record label lets a tap on it run OnBestClicked.
		record.gameObject.AddComponent<UIButton>().onClick = handlers.OnBestClicked;
		// With a null handler, a tap reaches only PlayAgainButtonScript, since SendMessage calls
		// OnClick on every script of the object.
		UIButton again = Button("again", panel.transform, null);
		again.gameObject.AddComponent<PlayAgainButtonScript>();
		UIButton share = Button("share", panel.transform, handlers.OnShareButtonClicked);
		Label("shareLabel", "SHARE", share.transform);

		GameObject view = new GameObject("camera", typeof(Camera), typeof(AudioSource), typeof(CameraOffset));
		view.transform.position = new Vector3(0f, 0f, -10f);
		view.GetComponent<Camera>().backgroundColor = new Color(0.1f, 0.1f, 0.3f, 1f);
		view.GetComponent<AudioSource>().clip = new AudioClip("music");
		view.GetComponent<AudioSource>().Play();
		CameraOffset offset = view.GetComponent<CameraOffset>();
		offset.targetObject = jumper.transform;
		offset.planet1 = planet1.transform;
		offset.planet2 = planet2.transform;
		offset.scoreLabel = score;
		offset.recordLabel = record;
		offset.gameOverPanel = panel.GetComponent<UIPanel>();
		offset.againButton = again;
		offset.shareButton = share;
		offset.moreButton = Button("more", panel.transform, handlers.OnMoreGamesClicked);
	}

	private static void Promo()
	{
		// Game runs first so that Host.Find("score") finds the label that it made.
		Game();
		PromoScript promo = new GameObject("promo", typeof(PromoScript)).GetComponent<PromoScript>();
		promo.scoreLabel = Host.Find("score").transform;
		Transform[] labels = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			// Five hidden labels, promo1 to promo5, whose transforms PromoScript receives in
			// order.
			labels[i] = Label("promo" + (i + 1), "PROMO " + (i + 1), null).transform;
			labels[i].gameObject.SetActive(false);
		}
		promo.promoLabel1 = labels[0];
		promo.promoLabel2 = labels[1];
		promo.promoLabel3 = labels[2];
		promo.promoLabel4 = labels[3];
		promo.promoLabel5 = labels[4];
	}

	/// <summary>
	/// Physics only tests objects that carry a SphereCollider, so every sphere gets one, added
	/// after the listed components.
	/// </summary>
	private static GameObject Sphere(string name, Vector3 position, float radius, params Type[] components)
	{
		GameObject sphere = new GameObject(name, components);
		sphere.transform.position = position;
		sphere.AddComponent<SphereCollider>().radius = radius;
		return sphere;
	}

	private static void Orbit(GameObject planet, GameObject pivot, GameObject jumper, float speed)
	{
		RotateAround orbit = planet.GetComponent<RotateAround>();
		orbit.pivot = pivot.transform;
		orbit.jumper = jumper.transform;
		orbit.speed = speed;
		orbit.spread = 0.1f;
	}

	private static UILabel Label(string name, string text, Transform parent)
	{
		UILabel label = new GameObject(name, typeof(UILabel)).GetComponent<UILabel>();
		label.text = text;
		label.transform.parent = parent;
		return label;
	}

	private static UIButton Button(string name, Transform parent, Action onClick)
	{
		UIButton button = new GameObject(name, typeof(UIButton)).GetComponent<UIButton>();
		button.onClick = onClick;
		button.transform.parent = parent;
		return button;
	}
}
