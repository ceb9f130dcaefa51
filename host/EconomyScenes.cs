// The first scene's economy items: store, lives and punch card buttons, gate, daily level, loot crate and churn
// reward popups, and the cloud sync display with its conflict window (Unity's inspector wiring written out).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
	static void BuildEconomy(GameObject ui, UIPersistentElements p, TweenVisible dim)
	{
		// The store, the lives and punch card popups, the gate, daily levels, crate and churn
		// popups all take the same dim; p.currency, p.energy, p.energyPopup and p.punchCard are
		// read rather than made here, so they must already be set, because Build fills null
		// references with placeholders only after this returns.
		UIIAPMenu iap = Child<UIIAPMenu>(ui, "iapMenu");
		p.iapMenu = iap;
		iap.backgroundDim = dim;
		// One item per gold pack: slot i gets children goldPack{i}, select{i} and goldAmount{i},
		// so i = 2 gives goldPack2, select2 and goldAmount2.
		iap.items = new UIIAPItem[SZ3IAP.goldCount];
		for (int i = 0; i < iap.items.Length; i++)
		{
			UIIAPItem item = iap.items[i] = Child<UIIAPItem>(iap.gameObject, "goldPack" + i);
			// Through Add, a Toggle also gets an Image beside it as its target graphic.
			item.toggle = Child<Toggle>(item.gameObject, "select" + i);
			item.amount = Child<Text>(item.gameObject, "goldAmount" + i);
		}
		iap.purchaseButton = ButtonOn(iap.gameObject, "Buy", iap.PurchaseSelectedItem).gameObject;
		ButtonOn(iap.gameObject, "CloseStore", iap.Close);
		ButtonOn(p.currency.gameObject, "addGold", () => iap.Show("top_bar"));
		// The store is not passed to Hidden; HideOnStart is handed it in its popups list instead.
		Child<HideOnStart>(ui, "hideStoreOnStart").popups = new TweenVisibleBase[] { iap };

		ButtonOn(p.energy.gameObject, "addLives", () => p.energyPopup.Show("top_bar"));
		// Lives count down in minutes, while the punch card, gate, daily, and crate timers use
		// hours.
		p.energy.rechargeTime = Timer(p.energy.gameObject, "rechargeTime", UIDateTimePrecision.Minutes);
		p.energyPopup.energyDisplay = Child<UIEnergyDisplay>(p.energyPopup.gameObject, "energyDisplay");
		p.energyPopup.energyDisplay.rechargeTime = Timer(p.energyPopup.energyDisplay.gameObject, "rechargeTime", UIDateTimePrecision.Minutes);
		p.energyPopup.backgroundDim = dim;
		p.energyPopup.cost = Child<Text>(p.energyPopup.gameObject, "refillCost");
		// Find only looks up an existing child named Refill, so the popup must already have one or
		// .gameObject throws.
		p.energyPopup.purchaseButton = p.energyPopup.transform.Find("Refill").gameObject;
		p.energyPopup.notifyFull = Child<Toggle>(p.energyPopup.gameObject, "notifyFull");
		// The toggle's new value is dropped; every change, on or off, calls the same handler.
		p.energyPopup.notifyFull.onValueChanged.AddListener(on => p.energyPopup.OnNotifyFullClicked());

		p.punchCardButton = Child<UIPunchCardButton>(ui, "punchCardButton");
		// Add returns an existing Button if there is one, so GetComponent below finds it either
		// way.
		Add(p.punchCardButton.gameObject, typeof(Button));
		p.punchCardButton.GetComponent<Button>().onClick.AddListener(() => p.punchCard.Show());
		p.punchCardButton.refreshTime = Timer(p.punchCardButton.gameObject, "refreshTime", UIDateTimePrecision.Hours);
		// The button and the popup each have their own countdown object.
		p.punchCard.refreshTime = Timer(p.punchCard.gameObject, "refreshTime", UIDateTimePrecision.Hours);
		p.punchCard.backgroundDim = dim;
		p.punchCard.claimButton = ButtonOn(p.punchCard.gameObject, "Claim", p.punchCard.CollectReward).gameObject;
		ButtonOn(p.punchCard.gameObject, "ClosePunchCard", p.punchCard.Close);

		// Hidden lists it so Build sets it invisible only after every root is active.
		UIGateInfo gate = p.gateInfo = Hidden(Child<UIGateInfo>(ui, "gateInfo"));
		gate.backgroundDim = dim;
		gate.cost = Child<Text>(gate.gameObject, "skipCost");
		gate.waitTime = Timer(gate.gameObject, "waitTime", UIDateTimePrecision.Hours);
		gate.level0Marker = Child<Image>(gate.gameObject, "played0").gameObject;
		gate.level1Marker = Child<Image>(gate.gameObject, "played1").gameObject;
		gate.level2Marker = Child<Image>(gate.gameObject, "played2").gameObject;
		gate.playButton = ButtonOn(gate.gameObject, "PlayGate", gate.Play).gameObject;
		ButtonOn(gate.gameObject, "SkipGate", gate.Purchase);
		ButtonOn(gate.gameObject, "InviteFriends", gate.Invite);
		ButtonOn(gate.gameObject, "CloseGate", gate.Close);

		UIDailyLevel daily = p.dailyLevel = Hidden(Child<UIDailyLevel>(ui, "dailyLevel"));
		daily.backgroundDim = dim;
		daily.timer = Timer(daily.gameObject, "timer", UIDateTimePrecision.Hours);
		daily.levelButtons = new UIDailyLevelButton[DailyLevelManager.dailyLevelCount];
		for (int i = 0; i < daily.levelButtons.Length; i++)
		{
			// C# for loops share one i across iterations, so without this copy every button's
			// lambda would see the final value (dailyLevelCount) instead of its own index.
			int n = i;
			daily.levelButtons[i] = Child<UIDailyLevelButton>(daily.gameObject, "daily" + i);
			((Button)Add(daily.levelButtons[i].gameObject, typeof(Button))).onClick.AddListener(() => daily.OnLevelButtonClicked(n));
			daily.levelButtons[i].stars = new GameObject[3];
			for (int s = 0; s < 3; s++)
				daily.levelButtons[i].stars[s] = Child<Image>(daily.levelButtons[i].gameObject, "star" + s).gameObject;
		}
		ButtonOn(daily.gameObject, "CloseDaily", daily.Close);
		Button dailyButton = ButtonOn(ui, "dailyLevelsButton", p.ShowDailyLevels);
		p.dailyLevelsButton = dailyButton.gameObject;
		// Added only for its component; nothing keeps the reference.
		Child<UIShowDailyLevelsButton>(dailyButton.gameObject, "starsCount");

		UILootCratePopup crate = p.cratePopup = Hidden(Child<UILootCratePopup>(ui, "cratePopup"));
		crate.background = dim;
		crate.amount = Child<Text>(crate.gameObject, "crateGold");
		crate.price = Child<Text>(crate.gameObject, "cratePrice");
		crate.crateTime = Timer(crate.gameObject, "crateTime", UIDateTimePrecision.Hours);
		crate.purchaseButton = ButtonOn(crate.gameObject, "OpenCrate", crate.OnBuyClicked).gameObject;
		ButtonOn(crate.gameObject, "CloseCrate", crate.Close);
		// Gets a Button through Add, but no click listener is attached here.
		p.lootCrateButton = Child<UILootCrateButton>(ui, "lootCrateButton").gameObject;
		Add(p.lootCrateButton, typeof(Button));

		UIChurnReward churn = p.churnReward = Hidden(Child<UIChurnReward>(ui, "churnReward"));
		churn.backgroundDim = dim;
		churn.excuse = Child<Text>(churn.gameObject, "excuse");
		churn.amount = Child<Text>(churn.gameObject, "churnGold");
		// Collecting only closes the popup here.
		ButtonOn(churn.gameObject, "CollectChurn", churn.Close);

		// Its own canvas root, inactive like every root until Build finishes, so the sync window
		// sits outside the ui object.
		GameObject syncRoot = Root("UISyncDisplay", true);
		UISyncDisplay sync = syncRoot.AddComponent<UISyncDisplay>();
		sync.backgroundDim = Hidden(Child<TweenVisible>(syncRoot, "syncDim"));
		sync.syncDisplay = Hidden(Child<TweenVisible>(syncRoot, "syncDisplay"));
		TextOn(sync.syncDisplay.gameObject, "syncText", "Syncing...");
		UIConflictWindow conflict = sync.conflictWindow = Hidden(Child<UIConflictWindow>(syncRoot, "conflictWindow"));
		// The conflict window reuses the sync dim rather than a dim of its own.
		conflict.backgroundDim = sync.backgroundDim;
		// For "Local" this makes localData, localLevel and localGold, plus a KeepLocal button that
		// calls Choose.
		conflict.localData = ProgressData(conflict, "Local");
		conflict.remoteData = ProgressData(conflict, "Cloud");
	}

	// a countdown showing the fields its wait needs (Unity's inspector sets the precision)
	static UIDateTime Timer(GameObject parent, string name, UIDateTimePrecision precision)
	{
		UIDateTime timer = Child<UIDateTime>(parent, name);
		timer.precision = precision;
		return timer;
	}

	static UISZ3ProgressData ProgressData(UIConflictWindow window, string name)
	{
		// Child names are lowercased, but the Keep button keeps the name's case, e.g. KeepCloud.
		UISZ3ProgressData data = Child<UISZ3ProgressData>(window.gameObject, name.ToLower() + "Data");
		data.conflictWindow = window;
		data.levelIndex = Child<Text>(data.gameObject, name.ToLower() + "Level");
		data.gold = Child<Text>(data.gameObject, name.ToLower() + "Gold");
		ButtonOn(data.gameObject, "Keep" + name, data.Choose);
		return data;
	}
}
