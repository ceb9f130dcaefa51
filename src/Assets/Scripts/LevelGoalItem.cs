/*
 * Base for collectible goal objects. Spawn caches the manager and transform, and the highlight
 * logic hides the point display when the item is neither targeted nor showing points.
 */
using UnityEngine;

public class LevelGoalItem : MonoBehaviour 
{
	[HideInInspector]
	public UIPointDisplay pointDisplay;
	[HideInInspector]
	public bool targeted;
	[HideInInspector]
	public bool showPoints;

	protected LevelManager _manager;
	protected Transform _transform;

	public virtual void Spawn(LevelManager m) {
		_manager = m;
		_transform = transform;
	}

	public virtual void CheckShowPoints() {
		showPoints = false;
	}

	public virtual void UpdateHighlighted() {
		// OnHidePointDisplay is the hide callback and clears the reference, so a later call skips
		// an already hidden display.
		if (!targeted && !showPoints && pointDisplay != null) {
			pointDisplay.Hide(OnHidePointDisplay);
		}
	}

	public virtual Vector3 GetPointsPosition() {
		// _transform is set only in Spawn, so this must not be called before Spawn.
		return _transform.position + new Vector3(0, 2, 0);
	}

	public virtual void OnHidePointDisplay() {
		pointDisplay = null;
	}
}
