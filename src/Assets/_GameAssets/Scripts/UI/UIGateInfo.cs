/*
 * A gate popup offering three ways past a gate: play the level for the current gate level, skip it
 * with gold, or invite Facebook friends. Update reads the gate energy, so Initialize must be
 * called before the component updates. Update enables play when there is energy and otherwise
 * shows a recharge countdown at the current level's marker. Each exit runs one of three callbacks
 * and clears all three. The popup also closes when the current level moves off this gate.
 */
using System;
using UnityEngine;

public class UIGateInfo : TweenVisible
{
	public GameObject level0Marker;
	public GameObject level1Marker;
	public GameObject level2Marker;
	public UIDateTime waitTime;
	public GameObject playButton;
	public TweenVisible backgroundDim;
	public UnityEngine.UI.Text cost;

	protected Action _playCallback;
	protected Action _passCallback;
	protected Action _closeCallback;

	protected EnergySystem _gateEnergy;
	protected CurrencyItem _gateSkip;

	protected GateInfo _currentGate;
	protected int _currentGateLevel;
	protected bool _levelAvailable;

	protected override void Start()
	{
		base.Start();

		_TEMP_Progress.progress.onCurrentLevelChanged += OnCurrentLevelChanged;
	}

	private void OnDestroy()
	{
		_TEMP_Progress.progress.onCurrentLevelChanged -= OnCurrentLevelChanged;
	}

	private void Update()
	{
		// When _levelAvailable equals energyEmpty, the cached flag is stale, e.g. still true after
		// energy just hit empty.
		if(_levelAvailable == _gateEnergy.energyEmpty)
			RefreshLevelAvailable();

		if (!_levelAvailable)
			waitTime.UpdateTime(_gateEnergy.rechargeTimer);
	}

	public void Show(GateInfo g, int gL, Action onPlay, Action onPass, Action onClose, bool dimBackground = false)
	{
		_playCallback = onPlay;
		_passCallback = onPass;
		_closeCallback = onClose;

		_currentGate = g;
		_currentGateLevel = gL;

		// Markers show the gate levels reached; gate level 2 shows markers 0 and 1.
		level0Marker.SetActive(_currentGateLevel > 0);
		level1Marker.SetActive(_currentGateLevel > 1);
		level2Marker.SetActive(_currentGateLevel > 2);

		if(dimBackground)
			backgroundDim.Show();

		RefreshLevelAvailable();

		Show();
	}

	public void Initialize(EnergySystem e, CurrencyItem c)
	{
		_gateEnergy = e;
		_gateSkip = c;
		
		cost.text = c.refillCost.ToString();

		waitTime.SetPrefix(Language.Get("GATE_TIMER") + Environment.NewLine);
	}

	public void Play()
	{
		if (!_levelAvailable)
			return;
		
		// A gate level outside 0 to 2 leaves LevelConfig.levelId unchanged but still runs the play
		// callback.
		switch(_currentGateLevel)
		{
			case 0:
				LevelConfig.levelId = _currentGate.level0.levelId;
				break;

			case 1:
				LevelConfig.levelId = _currentGate.level1.levelId;
				break;
			
			case 2:
				LevelConfig.levelId = _currentGate.level2.levelId;
				break;
		}

		// Clearing all three before the call means a later Play, pass or close finds nothing to
		// run.
		Action callback = _playCallback;
		_playCallback = null;
		_passCallback = null;
		_closeCallback = null;

		if(callback != null)
			callback();
	}

	public void Purchase()
	{
		// On failure the popup stays open and the IAP menu is offered for the skip cost.
		if (!_gateSkip.Purchase())
		{
			UIPersistentElements.instance.iapMenu.Show(_gateSkip.refillCost, null, false, "gate_unlock");
			return;
		}

		// The gate is passed at once; the pass callback runs only after the hide finishes.
		_TEMP_Progress.progress.PassCurrentGate("purchased");
		SZ3Analytics.GoldSpentEvent(_gateSkip.refillCost, _TEMP_Progress.progress.gold.amount, _TEMP_Progress.progress.currentLevel, _TEMP_Progress.energy.energy, "gate_unlock");
		
		backgroundDim.Hide();
		Hide(OnPassed);
	}

	public void Invite()
	{
		// Without a login, only a login starts; Invite has to be pressed again afterwards.
		if (!GRFacebook.loggedIn)
		{
			SZ3Facebook.Login("gate_unlock");
			return;
		}

		SZ3Facebook.Invite3FriendsDialogue(OnInviteFriendsSuccess, OnInviteFriendsFailed, "gate_unlock");
	}

	public void Close()
	{
		backgroundDim.Hide();
		Hide(OnClosed);
	}

	protected void RefreshLevelAvailable()
	{
		// Play is available whenever the gate energy isn't empty.
		_levelAvailable = !_gateEnergy.energyEmpty;

		switch (_currentGateLevel)
		{
			case 0:
				// The timer moves onto the marker of the current gate level.
				waitTime.transform.position = level0Marker.transform.position;
				break;
			
			case 1:
				waitTime.transform.position = level1Marker.transform.position;
				break;
			
			case 2:
				waitTime.transform.position = level2Marker.transform.position;
				break;
		}

		if (_levelAvailable)
			waitTime.SetText("Play");
		else
			waitTime.UpdateTime(_gateEnergy.rechargeTimer);

		playButton.SetActive(_levelAvailable);
	}

	protected void OnInviteFriendsSuccess()
	{
		_TEMP_Progress.progress.PassCurrentGate("facebook_invites");
		backgroundDim.Hide();
		Hide(OnPassed);
	}

	/// <summary>
	/// A failed invite leaves the popup open and the gate unchanged.
	/// </summary>
	protected void OnInviteFriendsFailed()
	{
		
	}

	protected void OnPassed()
	{
		// Only the pass callback runs, and all three are cleared.
		Action callback = _passCallback;
		_playCallback = null;
		_passCallback = null;
		_closeCallback = null;

		if(callback != null)
			callback();
	}

	protected void OnClosed()
	{
		Action callback = _closeCallback;
		_playCallback = null;
		_passCallback = null;
		_closeCallback = null;

		if(callback != null)
			callback();
	}

	protected void OnCurrentLevelChanged()
	{
		if (!visible)
			return;

		if (_currentGate == null)
			return;

		// Closing from here runs the close callback, not the pass callback.
		if(_TEMP_Progress.progress.currentLevel != _currentGate.level)
			Close();
	}
}
