/*
 * Drives the in-game score labels for zombies and goal items. Initialize indexes goals by the name
 * of their zombie or item, and later calls look objects up by their own name, so anything without
 * a matching goal is ignored. Targeting marks an object, and the Update methods give each live
 * queued target a label placed from its world position. Killing or collecting hands that label, or
 * a fresh one, to the goal's display. Initialize must run before any targeting, update or kill
 * call, since those read the dictionaries it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPointManager : MonoBehaviour {

	public UIPointDisplay pointDisplay;
	public UIPointDisplay bonusDisplay;
	public UIPointDisplay itemDisplay;
	public UIPointSplatter pointSplatter;
	
	public SoundCollection pointSounds;
	
	public Transform splatterParent;
	
	protected Camera _mainCamera;
	protected Rect _bounds;
	
	protected Dictionary<string, ZombieGoal> _points;
	protected Dictionary<string, LevelGoal> _levelGoals;
	
	protected GRList<Zombie> _targetedZombies;
	protected GRList<LevelGoalItem> _targetedItems;
	
	/// <summary>
	/// Counts labels currently taken from the point and item pools.
	/// </summary>
	public int activePoints {get {return pointDisplay.recycler.activeObjectCount + itemDisplay.recycler.activeObjectCount;}}
	public int activeBonusPoints {get {return bonusDisplay.recycler.activeObjectCount;}}
	
	protected Transform _transform;
	
	void Awake() {
		_transform = transform;
		
		pointSplatter.CreateRecycler(15, false, splatterParent);
		pointDisplay.CreateRecycler(15, false, _transform);
		bonusDisplay.CreateRecycler(15, false, _transform);
		itemDisplay.CreateRecycler(15, false, _transform);
		pointSounds.LoadToManager();
		
		_targetedZombies = new GRList<Zombie>(30);
		_targetedItems = new GRList<LevelGoalItem>(30);
	}
	
	void Start() {
		// The rect is cached once, and later screen positions are mapped into it.
		_bounds = (_transform as RectTransform).rect;
	}
	
	void OnDestroy() {
		pointSplatter.DestroyRecycler();
		pointDisplay.DestroyRecycler();
		bonusDisplay.DestroyRecycler();
		itemDisplay.DestroyRecycler();
		pointSounds.UnloadFromManager();
	}
	
	public void Initialize(ZombieGoal[] goals, LevelGoal[] levelGoals, Camera main) {
		_points = new Dictionary<string, ZombieGoal>(goals.Length);
		_levelGoals = new Dictionary<string, LevelGoal>(levelGoals.Length);
		_mainCamera = main;
		
		for(int i = 0; i < goals.Length; i++) {
			// Dictionary.Add throws if a second goal uses the same zombie name.
			_points.Add(goals[i].settings.zombie.name, goals[i]);
		}
		
		for(int i = 0; i < levelGoals.Length; i++) {
			_levelGoals.Add(levelGoals[i].settings.item.name, levelGoals[i]);
		}
	}
	
	public void TargetZombie(Zombie z) {
		// Zombies with no goal, or already targeted, are skipped, so each one is queued once until
		// the queue is cleared.
		if(!_points.ContainsKey(z.name) || z.targeted) return;
		z.targeted = true;
		_targetedZombies.Add(z);
	}
	
	public void TargetGoalItem(LevelGoalItem l) {
		if(!_levelGoals.ContainsKey(l.name) || l.targeted) return;
		l.targeted = true;
		// Items that show points are queued by ClearTargetedGoalItems instead, so they are not
		// added twice.
		if(!l.showPoints) _targetedItems.Add(l);
	}
	
	public void ClearTargetedZombies() {
		if(_targetedZombies.Count == 0) return;
		for(int i = 0; i < _targetedZombies.Count; i++) {
			_targetedZombies[i].targeted = false;
		}
		
		_targetedZombies.Clear();
	}
	
	/// <summary>
	/// Unmarks the queued items, then refills the queue with every item that shows points, so those
	/// items keep a label between targeting rounds.
	/// </summary>
	public void ClearTargetedGoalItems(LevelGoalItem[][] items) {
		for(int i = 0; i < _targetedItems.Count; i++) {
			_targetedItems[i].targeted = false;
		}
		
		_targetedItems.Clear();
		for(int i = 0; i < items.Length; i++) {
			for(int j = 0; j < items[i].Length; j++) {
				if(!items[i][j].showPoints) continue;
				_targetedItems.Add(items[i][j]);
			}
		}
	}
	
	public void UpdateTargetedZombies() {
		for(int i = 0; i < _targetedZombies.Count; i++) {
			Zombie z = _targetedZombies[i];
			
			// Destroyed or inactive zombies stay in the queue but get no label.
			if(z == null || !z.gameObject.activeSelf) continue;
			
			ZombieGoal goal = _points[z.name];
			goal.HighlightZombie();
			
			if(z.pointDisplay != null) {
				// An existing label shows the goal's base plus highlighted points, times the
				// zombie's multiplier; e.g. 10 + 5 at x2 shows +30.
				z.pointDisplay.SetPoints(goal.points + goal.highlightedPoints, z.multiplier, goal.color);
			}
			else {
				// The world position goes to viewport space and then into this rect's coordinates,
				// where the new label is placed.
				Vector2 pos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(z.GetPointsPosition()), _bounds);
				z.pointDisplay = pointDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
				z.pointDisplay.Show(goal.points, z.multiplier, goal.settings.color);
			}
		}
	}
	
	public void UpdateTargetedGoalItems() {
		for(int i = 0; i < _targetedItems.Count; i++) {
			LevelGoalItem l = _targetedItems[i];
			
			if(l == null || !l.gameObject.activeSelf) continue;
			LevelGoal goal = _levelGoals[l.name];
			
			// Items that are still targeted show 0, or the zero override text; untargeted items
			// show +1.
			int displayPoints = l.targeted ? 0 : 1;
			
			if(l.pointDisplay != null) {
				l.pointDisplay.SetPoints(displayPoints, 1, goal.color);
			}
			else {
				Vector2 pos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(l.GetPointsPosition()), _bounds);
				l.pointDisplay = itemDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
				l.pointDisplay.Show(displayPoints, 1, goal.settings.color);
			}
		}
	}
	
	public void KillZombie(Zombie z, int bonus, Vector3 bonusPosition) {
		if(!_points.ContainsKey(z.name)) return;
		
		ZombieGoal goal = _points[z.name];
		goal.KillZombie();
		
		if(z.pointDisplay != null) {
			// The zombie's label is handed over and detached, so it is not used again for this
			// zombie.
			goal.display.CollectPoints(z.pointDisplay, goal.points, z.multiplier);
			z.pointDisplay = null;
		}
		else {
			Vector2 pos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(z.GetPointsPosition()), _bounds);
			UIPointDisplay pt = pointDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
			goal.display.CollectPoints(pt, goal.points, z.multiplier, goal.settings.color);
		}
		
		// A positive bonus adds a separate label from the bonus pool at its own position, with
		// multiplier 1.
		if(bonus > 0) {
			Vector2 bpos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(bonusPosition), _bounds);
			UIPointDisplay bPt = bonusDisplay.GetNext(bpos, Quaternion.identity) as UIPointDisplay;
			goal.display.CollectPoints(bPt, bonus, 1, goal.settings.color);
		}
	}
	
	public void CollectGoalItem(LevelGoalItem l, int points) {
		if(!_levelGoals.ContainsKey(l.name)) return;
		
		LevelGoal goal = _levelGoals[l.name];
		
		if(l.pointDisplay != null) {
			goal.display.CollectPoints(l.pointDisplay, points, 1);
			l.pointDisplay = null;
		}
		else {
			Vector2 pos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(l.GetPointsPosition()), _bounds);
			// Without a label, a fresh item label is made at the item's screen position.
			AddPoints(goal, points, pos);
		}
	}
	
	public void DestroyGoalItem(LevelGoalItem l) {
		if(!_levelGoals.ContainsKey(l.name)) return;
		LevelGoal goal = _levelGoals[l.name];
		if(l.pointDisplay != null) {
			// An existing label drops to zero and shrinks away; otherwise a new zero label pops up
			// and hides itself. Both cases then call the item back.
			l.pointDisplay.Hide(goal.color, l.OnHidePointDisplay);
			l.pointDisplay = null;
		}
		else {
			Vector2 pos = GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(l.GetPointsPosition()), _bounds);
			UIPointDisplay pt = itemDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
			pt.Show(goal.color, l.OnHidePointDisplay);
		}
	}
	
	public UIPointDisplay GetBonusPoints() {
		return bonusDisplay.GetNext() as UIPointDisplay;
	}
	
	public void CollectBonusPoints(ZombieGoal g, int point, int multiplier) {
		
	}
	
	public void CollectBonusPoints(ZombieGoal g, UIPointDisplay d, int points, int multiplier) {
		g.display.CollectPoints(d, points, multiplier);
	}
	
	/// <summary>
	/// pos goes straight to the pooled label, so it is expected in this rect's coordinates, as
	/// produced by GetPointsPosition.
	/// </summary>
	public void AddPoints(ZombieGoal g, int points, Vector3 pos) {
		UIPointDisplay pt = itemDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
		g.display.CollectPoints(pt, points, 1, g.settings.color);
	}
	
	public void AddPoints(LevelGoal i, int points, Vector3 pos) {
		UIPointDisplay pt = itemDisplay.GetNext(pos, Quaternion.identity) as UIPointDisplay;
		i.display.CollectPoints(pt, points, 1, i.settings.color);
	}
	
	public Vector2 GetPointsPosition(Vector3 worldPosition) {
		return GRUtils.TransformNormalizedRectCoordinates(_mainCamera.WorldToViewportPoint(worldPosition), _bounds);
	}
}
