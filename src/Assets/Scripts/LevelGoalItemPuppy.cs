/*
 * A goal item that a Character collects on contact, and that a bullet hit, flame or explosion
 * destroys; each of these deactivates it. It saves its active state when a turn starts, for
 * Rewind, and it spins and pulses its glow in a loop.
 */
using UnityEngine;

public class LevelGoalItemPuppy : LevelGoalItem, IRewindable 
{
	public Transform glow;

	protected bool _activeLastTurn;

	public bool destroyed {
		get {
			return false;
		}
	}

	public override void Spawn(LevelManager m) {
		base.Spawn(m);
		m.AddRewindable(this);
		// The glow animation lasts 6 seconds and loops with no end (-1), driving DoGlowAnimation
		// with linear t.
		GoKitLite.instance.customAction(glow, 6f, DoGlowAnimation,
							0, GoKitLiteEasing.Linear.EaseNone, false).setLoopType(GoKitLite.LoopType.Loop, -1);
	}

	public override void CheckShowPoints() {
		LevelBaseSettings settings = _manager.spawnManager.settings;
		// Turns x into an area index counted from the left edge. For example, with width 30,
		// segment 10 and x = -2: (-2 + 15) / 10 = 1.3, which floors to area 1.
		int area = Mathf.FloorToInt ((transform.position.x + settings.physicalWidth * 0.5f) / settings.physicalSegmentWidth);
		showPoints = (area == _manager.currentArea);
	}

	public void StartTurn() {
		_activeLastTurn = gameObject.activeSelf;
	}
	public void Rewind() {
		gameObject.SetActive(_activeLastTurn);
	}

	public void OnTriggerEnter(Collider c) {
		Character character = c.GetComponent<Character>();
		if (character ==  null) {
			return;
		}
		// Objects without a Character component, such as bullets, are ignored by the return above.
		_manager.hud.points.CollectGoalItem(this, 1);
		gameObject.SetActive(false);
	}

	public void Hit(BulletHitInfo info) {
		gameObject.SetActive(false);
		HamburgerDestroyEffect.CreateEffect(transform.position);
		_manager.hud.points.DestroyGoalItem(this);
	}

	public void Flame() {
		gameObject.SetActive(false);
		HamburgerDestroyEffect.CreateEffect(transform.position);
		_manager.hud.points.DestroyGoalItem(this);
	}
	
	public void Explode() {
		gameObject.SetActive(false);
		HamburgerDestroyEffect.CreateEffect(transform.position);
		_manager.hud.points.DestroyGoalItem(this);
	}

	protected void DoGlowAnimation(Transform tran, float t) {
		if (tran == null) {
			return;
		}
		tran.eulerAngles = new Vector3(0, 0, Mathf.Lerp(0, 360, t));
		// Folds t into a triangle wave so the scale goes from 0.5 up to 1 at mid-cycle and back.
		// For example, t = 0.75 gives 0.5, which gives a scale of 0.75.
		if (t < 0.5f) {
			t *= 2f;
		}
		else {
			t = (1f - t) * 2f;
		}
		tran.localScale = Vector3.Lerp(new Vector3(0.5f, 0.5f, 0.5f), Vector3.one, t);
	}
}
