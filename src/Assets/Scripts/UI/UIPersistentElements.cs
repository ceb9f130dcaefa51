/*
 * Single holder for shared UI panels and top-bar buttons that survives scene loads. The first
 * instance keeps itself across scenes, and any later copy destroys its own object, so the static
 * instance stays on the first one. Start wires the displays to the shared progress data, and Reset
 * returns the panels to their initial state. Scene changes go through the loading screen: show it,
 * load the scene in the completion callback, then FinishLoadScene hides it.
 */
using UnityEngine;
using System.Collections;

public class UIPersistentElements : MonoBehaviour {
	public UIEnergyDisplay energy;
	public UICurrencyDisplay currency;
	public UILevelInfo levelInfo;
	public UIEnergyPopup energyPopup;
	public UIIAPMenu iapMenu;
	public UIPunchCard punchCard;
	public UIGateInfo gateInfo;
	public UIDailyLevel dailyLevel;
	public UILootCratePopup cratePopup;
	public UIChurnReward churnReward;
	
	public TweenVisibleBase loadingScreen;
	public TweenVisibleBase backgroundDim;
	
	public static UIPersistentElements instance {get; protected set;}
	
	public UIPunchCardButton punchCardButton;
	public GameObject messagesButton;
	public GameObject dailyLevelsButton;
	public GameObject lootCrateButton;
	
	void Awake() {
		if(instance != null) {
			Destroy(gameObject);
			// Returning here stops the duplicate from also being marked DontDestroyOnLoad.
			return;
		}
		else instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	void Start() {
		energy.Initialize(_TEMP_Progress.energy);
		currency.Initialize(_TEMP_Progress.progress.gold);
		punchCard.Initialize(_TEMP_Progress.punchCard);
		punchCardButton.Initialize(_TEMP_Progress.punchCard);
		gateInfo.Initialize(_TEMP_Progress.gateEnergy, _TEMP_Progress.gateSkip);
	}
	
	public void Reset() {
		levelInfo.Reset();
		energyPopup.Reset();
		backgroundDim.Reset();
		iapMenu.Reset();
		gateInfo.Reset();
		dailyLevel.Reset();
		cratePopup.Reset();
		churnReward.Reset();
	}
	
	public void SetTopBarVisible(bool visible) {
		energy.gameObject.SetActive(visible);
		currency.gameObject.SetActive(visible);
		punchCardButton.gameObject.SetActive(visible);
		messagesButton.SetActive(visible);
		dailyLevelsButton.SetActive(visible);
		lootCrateButton.SetActive(visible);
	}
	
	public void EnergyCheat() {
		_TEMP_Progress.energy.Cheat();
	}
	
	public void CurrencyCheat() {
		_TEMP_Progress.progress.gold.Give(50);
	}
	
	public void ShowDailyLevels() {
		instance.dailyLevel.Show(null, null, LoadGame, true);
	}
	
	#region Scene loading
	
	public void BeginLoadScene(System.Action callback = null) {
		loadingScreen.Show(callback);
	}
	
	public void FinishLoadScene(System.Action callback = null) {
		StartCoroutine(DoFinishLoadScene(callback));
	}
	
	IEnumerator DoFinishLoadScene(System.Action callback = null) {
		// Yielding a plain value suspends the coroutine until the next frame, so the loading
		// screen starts hiding one frame after the call.
		yield return 5;
		loadingScreen.Hide(callback);
	}
	
	public void ShowStarsLeaderboard() {
		SZ3Achievements.ShowStars();
	}
	
	public void LoadGame() {
		BeginLoadScene(OnLoadGame);
	}
	
	public void LoadMenu() {
		BeginLoadScene(OnLoadMenu);
	}
	
	void OnLoadGame() {
		Application.LoadLevel("game");
	}
	
	void OnLoadMenu() {
		Application.LoadLevel("menu");
	}
	
	#endregion
}
