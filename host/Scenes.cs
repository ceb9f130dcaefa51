// The game's three scenes: the first one (services and the persistent UI), "menu" and "game".
// Only the values and items the jobs use are written out; the builder fills the rest with placeholders.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class SceneBuilder
{
	/// <summary>Levels placed on the map's path (and the gate after them).</summary>
	public const int mapLevels = 5;

	static void BuildStart()
	{
		// BuildStart wires the first scene: root objects for back-button handling and
		// initialization, then one UI root carrying the event system, the loading screen, the
		// background dim, the energy and currency counters, the popups and the level info. Each
		// display gets its text or image child here, so the later builders can read these fields
		// off p.
		GameObject back = Root("BackButtonRegister");
		back.AddComponent<BackButtonRegister>();

		GameObject init = Root("Initializer");
		init.AddComponent<Initializer>();

		GameObject ui = Root("UIPersistentElements", true);
		UIPersistentElements p = ui.AddComponent<UIPersistentElements>();
		ui.AddComponent<UILanguageSelector>();
		Child<EventSystem>(ui, "EventSystem");

		p.loadingScreen = Hidden(Child<TweenVisible>(ui, "loadingScreen"));
		TextOn(p.loadingScreen.gameObject, "loadingText", "Loading...");
		// The same dim goes to the level info here and is passed on to BuildEconomy and
		// BuildServices.
		TweenVisible dim = Hidden(Child<TweenVisible>(ui, "backgroundDim"));
		p.backgroundDim = dim;

		p.energy = Child<UIEnergyDisplay>(ui, "energy");
		p.energy.energyDisplay = Child<Text>(p.energy.gameObject, "lives");
		p.currency = Child<UICurrencyDisplay>(ui, "currency");
		p.currency.currencyCount = Child<Text>(p.currency.gameObject, "gold");

		p.energyPopup = Popup<UIEnergyPopup>(ui, "energyPopup");
		ButtonOn(p.energyPopup.gameObject, "Refill", p.energyPopup.Purchase);
		p.punchCard = Hidden(Child<UIPunchCard>(ui, "punchCard"));
		// There are five reward slots, named reward0 to reward4.
		p.punchCard.rewards = new UIPunchCardReward[5];
		for (int i = 0; i < p.punchCard.rewards.Length; i++)
			p.punchCard.rewards[i] = Child<UIPunchCardReward>(p.punchCard.gameObject, "reward" + i);

		UILevelInfo info = Hidden(Child<UILevelInfo>(ui, "levelInfo"));
		info.gameObject.AddComponent<Image>().material = new Material(Shader.Find("UI/LevelInfoBackground"));
		p.levelInfo = info;
		info.energyPopup = p.energyPopup;
		info.backgroundDim = dim;
		info.levelNameDisplay = Child<Text>(info.gameObject, "levelName");
		info.goalImages = new Image[3];
		for (int i = 0; i < info.goalImages.Length; i++)
			info.goalImages[i] = Child<Image>(info.gameObject, "goal" + i);
		info.scoreList = Child<UIScoreList>(info.gameObject, "scoreList");
		// The score row sits under the level info's prefabs holder, and the list keeps that row's
		// game object as the element it copies.
		info.scoreList.elementPrefab = Child<UIScoreListElement>(Prefabs(info.gameObject), "score").gameObject;
		ButtonOn(info.gameObject, "Play", info.Play);
		ButtonOn(info.gameObject, "Close", info.Close);
		// These calls come last because they read dim and the fields set above, such as
		// p.energyPopup and p.levelInfo. BuildServices also assigns p.levelInfo.scoreList again.
		BuildEconomy(ui, p, dim);
		BuildServices(ui, p, dim);
	}

	static void BuildMenu()
	{
		// BuildMenu wires the menu scene: a camera, the Menu root with its music source, the
		// scrolling map with its level layout and button prefabs, the title screen, the options
		// and the log-in buttons.
		MainCamera();

		GameObject root = Root("Menu", true);
		Menu menu = root.AddComponent<Menu>();
		menu.music = root.AddComponent<AudioSource>();

		GameObject mapGo = Child(root, "map");
		UIMap map = mapGo.AddComponent<UIMap>();
		menu.map = map;
		map.scroll = Child<ScrollRect>(mapGo, "scroll");
		map.scrollParent = Rect(Child(map.scroll.gameObject, "content"));
		// The scroll content is 4000 by 1280, which leaves room past the path's last point at x
		// 1700.
		map.scrollParent.sizeDelta = new Vector2(4000f, 1280f);
		map.scroll.content = map.scrollParent;

		UILevelLayout layout = Child<UILevelLayout>(map.scrollParent.gameObject, "levelLayout");
		map.levelLayout = layout;
		// The layout's manager is the Menu component added above.
		layout.manager = menu;
		GameObject prefabs = Prefabs(root);
		layout.levelButton = Child<UILevelButton>(prefabs, "levelButton");
		Add(layout.levelButton.gameObject, typeof(Button));
		layout.levelButton.text = Child<Text>(layout.levelButton.gameObject, "number");
		layout.gateButton = Child<UIGateButton>(prefabs, "gateButton");
		Add(layout.gateButton.gameObject, typeof(Button));

		LevelPathSegment segment = new LevelPathSegment();
		segment.start = 1;
		segment.end = mapLevels;
		// There is one point per level plus one for the gate, so 5 levels give 6 points.
		segment.points = new LevelPathSegmentPoint[mapLevels + 1];
		// Points step 300 to the right and alternate between heights 400 and 550. For example, i =
		// 0 gives (200, 400) as a level, and i = 5 gives (1700, 550) as the gate, since only
		// indices below mapLevels are levels.
		for (int i = 0; i < segment.points.Length; i++)
			segment.points[i] = new LevelPathSegmentPoint(new Vector2(200f + 300f * i, 400f + 150f * (i % 2)),
				i < mapLevels ? LevelPathSegmentPointType.LEVEL : LevelPathSegmentPointType.GATE);
		layout.segments = new[] { segment };

		menu.titleScreen = Child<TweenVisible>(root, "titleScreen");
		menu.playButton = ButtonOn(menu.titleScreen.gameObject, "playButton", menu.OnHideTitleScreenClicked).gameObject;

		BuildOptions(root, menu);
		BuildMenuServices(root);
	}

	static void BuildGame()
	{
		// BuildGame wires the game scene: a camera, the HUD, and the LevelInit root, which is
		// handed the HUD. BuildWinServices must run after Hud, because it reads hud.levelWin,
		// which Hud sets.
		MainCamera();

		_TEMP_Hud hud = Hud(Root("HUD", true));
		BuildWinServices(hud);
		GameObject init = Root("LevelInit");
		init.AddComponent<LevelInit>().hud = hud;
	}

	static _TEMP_Hud Hud(GameObject root)
	{
		// Hud adds the HUD component to root and wires each of its parts to a child, from the shot
		// counter and goals to the win, lose, continue and rewind screens, then returns it.
		_TEMP_Hud hud = root.AddComponent<_TEMP_Hud>();
		GameObject prefabs = Prefabs(root);

		hud.shotCounter = Child<UIShotCounter>(root, "shots");
		hud.shotCounter.bulletPrefab = Child<Image>(prefabs, "shot").transform;
		hud.goals = Child<UIGoalDisplay>(root, "goals");
		// There are three goal images, each with its own count text, named goalCount0 to
		// goalCount2.
		hud.goals.goalImages = new UIGoalImage[3];
		for (int i = 0; i < hud.goals.goalImages.Length; i++)
		{
			UIGoalImage g = Child<UIGoalImage>(hud.goals.gameObject, "goal" + i);
			g.goalText = Child<Text>(g.gameObject, "goalCount" + i);
			hud.goals.goalImages[i] = g;
		}
		// One SoundCollection from Resources is shared by the point display and the goal summary.
		// Resources.Load returns null if the asset is absent.
		SoundCollection sounds = Resources.Load<SoundCollection>("Sounds/HUD");
		hud.points = Child<UIPointManager>(root, "points");
		hud.points.pointSounds = sounds;
		hud.goalSummary = Child<UIGoalSummary>(root, "goalSummary");
		hud.goalSummary.sounds = sounds;
		hud.goalSummary.goalImages = new UIZombieGoal[3];
		for (int i = 0; i < hud.goalSummary.goalImages.Length; i++)
			hud.goalSummary.goalImages[i] = Child<UIZombieGoal>(hud.goalSummary.gameObject, "summaryGoal" + i);

		hud.rampage = Child<UIRampage>(root, "rampage");
		hud.rampage.duration = 1.5f;
		hud.rampage.description = Hidden(Child<TweenVisible>(hud.rampage.gameObject, "description"));
		TextOn(hud.rampage.description.gameObject, "rampageText", "RAMPAGE!");
		hud.lastStand = Child<UILastStand>(root, "lastStand");
		TweenVisible framing = Hidden(Child<TweenVisible>(hud.lastStand.gameObject, "framing"));
		hud.lastStand.framing = framing;
		hud.lastStand.lastText = TextOn(framing.gameObject, "last", "LAST").GetComponent<RectTransform>();
		hud.lastStand.standText = TextOn(framing.gameObject, "stand", "STAND").GetComponent<RectTransform>();
		hud.powerups = Child<UIPowerupInGameManager>(root, "powerups");
		// The bomb powerup is a ScriptableObject created at build time, with a blast radius of 5
		// and an indicator prefab kept under the prefabs holder.
		SelectablePowerupExplosive bomb = ScriptableObject.CreateInstance<SelectablePowerupExplosive>();
		bomb.radius = 5f;
		bomb.instructions = "Touch where the bomb goes off";
		bomb.indicatorPrefab = Child(prefabs, "bombIndicator").transform;
		hud.powerups.explosionPowerup = bomb;
		hud.powerups.explosionButton = Child<UIPowerupInGameButton>(root, "explosivePowerup");
		hud.powerups.instructions = Child<Text>(root, "powerupInstructions");

		BuildQuitLevel(root, hud);
		hud.rewindButton = ButtonOn(root, "rewindButton", hud.Rewind);
		hud.rewindButtonHighlight = (UIButtonHighlight)Add(hud.rewindButton.gameObject, typeof(UIButtonHighlight));
		// The chained assignment gives sheen and pulse the same linear curve object, rising from 0
		// to 1 over one unit of time.
		hud.rewindButtonHighlight.sheenAnimation = hud.rewindButtonHighlight.pulseAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		hud.restartButton = ButtonOn(root, "restartButton", hud.Restart);
		hud.levelWin = Popup<UILevelWin>(root, "levelWin");
		ButtonOn(hud.levelWin.gameObject, "Next", hud.levelWin.Next);
		BuildReviewBribe(root, hud);
		hud.levelLose = Popup<UILevelLose>(root, "levelLose");
		ButtonOn(hud.levelLose.gameObject, "Restart", hud.levelLose.Restart);
		// The continue screen is built without Popup, so its Close button is added and stored
		// here.
		hud.continueScreen = Hidden(Child<UIContinueScreen>(root, "continueScreen"));
		hud.continueScreen.closeButton = ButtonOn(hud.continueScreen.gameObject, "Close", hud.continueScreen.Close);
		ButtonOn(hud.continueScreen.gameObject, "Continue", hud.continueScreen.Purchase);
		hud.rewindScreen = Popup<UIRewind>(root, "rewindScreen");
		// Popup already put a button named Close on this screen; Find fetches that direct child so
		// it can be stored as the close button.
		hud.rewindScreen.closeButton = hud.rewindScreen.transform.Find("Close").GetComponent<Button>();
		ButtonOn(hud.rewindScreen.gameObject, "Rewind", hud.rewindScreen.Purchase);
		return hud;
	}

	/// <summary>The review bribe after the first win past level 4: asked whether they like the game, the player is offered
	/// the store's review page or a mail to the studio.</summary>
	static void BuildReviewBribe(GameObject root, _TEMP_Hud hud)
	{
		// The bribe and its three screens all start hidden, and the answers on the bribe screen
		// switch which screen is shown.
		UIReviewBribe bribe = hud.reviewBribe = Hidden(Child<UIReviewBribe>(root, "reviewBribe"));
		bribe.bribeScreen = Hidden(Child<TweenVisible>(bribe.gameObject, "bribeScreen"));
		bribe.reviewScreen = Hidden(Child<TweenVisible>(bribe.gameObject, "reviewScreen"));
		bribe.emailScreen = Hidden(Child<TweenVisible>(bribe.gameObject, "emailScreen"));
		TextOn(bribe.bribeScreen.gameObject, "likeQuestion", "Do you like the game?");
		// Yes swaps the question for the review screen, and No swaps it for the mail screen.
		ButtonOn(bribe.bribeScreen.gameObject, "Yes", () => { bribe.bribeScreen.Hide(); bribe.reviewScreen.Show(); });
		ButtonOn(bribe.bribeScreen.gameObject, "No", () => { bribe.bribeScreen.Hide(); bribe.emailScreen.Show(); });
		ButtonOn(bribe.reviewScreen.gameObject, "ReviewApp", bribe.ReviewApp);
		ButtonOn(bribe.emailScreen.gameObject, "Email", bribe.Email);
		ButtonOn(bribe.gameObject, "Close", bribe.Close);
	}

	/// <summary>A popup, saved hidden, with its close button.</summary>
	static T Popup<T>(GameObject parent, string name) where T : UIPopup
	{
		// Hidden makes the popup saved hidden, and its Close button calls the popup's own Close.
		T popup = Hidden(Child<T>(parent, name));
		ButtonOn(popup.gameObject, "Close", popup.Close);
		return popup;
	}

	static void MainCamera()
	{
		// Each scene gets its own orthographic camera tagged MainCamera, which is the tag
		// Camera.main looks up. The same object carries the audio listener and an InputCamera.
		GameObject go = Root("Main Camera");
		go.tag = "MainCamera";
		UnityEngine.Camera cam = go.AddComponent<UnityEngine.Camera>();
		cam.orthographic = true;
		go.AddComponent<AudioListener>();
		InputCamera input = go.AddComponent<InputCamera>();
		input.catchAllInputs = true;
		input.allowedInputs = 2;
	}
}
