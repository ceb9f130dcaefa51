/*
 * Maps each level on a path to a horizontal scroll value and a point on the map, then places a
 * friend marker at each friend's reached level. Awake fills two parallel lists in path order, and
 * ScrollTo and PlaceMapFriends index them by level. PlaceMapFriends runs again on every friends
 * refresh.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMap : MonoBehaviour {
	public UILevelLayout levelLayout;
	public ScrollRect scroll;
	public RectTransform scrollParent;
	public UIMapFriend friendPrefab;
	public Vector2 offset;
	
	protected List<float> _levelScrollPositions;
	protected List<Vector2> _levelLocalPositions;
	protected List<UIMapFriend> _mapFriends;
	
	void Awake() {
		_levelScrollPositions = new List<float>(1000);
		_levelLocalPositions = new List<Vector2>(1000);
		_mapFriends = new List<UIMapFriend>(20);
		
		RectTransform scrollRect = scroll.GetComponent<RectTransform>();
		
		// Scrollable distance is the scaled content width minus the viewport width, e.g. 3000 -
		// 1000 = 2000.
		float scrollSize = (scrollParent.sizeDelta.x * scrollParent.localScale.x) - scrollRect.rect.width;
		
		Transform layoutTransform= levelLayout.transform;
		for(int i = 0; i < levelLayout.segments.Length; i++) {
			LevelPathSegment segment = levelLayout.segments[i];
			for(int j = 0; j < segment.points.Length; j++) {
				// Gates are skipped so that list indices count levels only.
				if(segment.points[j].type == LevelPathSegmentPointType.GATE) continue;
				float segX = scrollRect.InverseTransformPoint(layoutTransform.TransformPoint(segment.points[j].position)).x;
				// A point at x = 500 in viewport space gives 500 / 2000 = 0.25; values outside the
				// range clamp to 0 or 1.
				_levelScrollPositions.Add(Mathf.Clamp(segX / scrollSize, 0, 1));
				
				Vector2 pos = scrollParent.InverseTransformPoint(layoutTransform.TransformPoint(segment.points[j].position));
				_levelLocalPositions.Add(pos);
			}
		}
	}
	
	void Start() {
		PlaceMapFriends();
		SZ3Friends.onFriendsRefreshed += PlaceMapFriends;
	}
	
	void OnDestroy() {
		SZ3Friends.onFriendsRefreshed -= PlaceMapFriends;
	}
	
	public void ScrollTo(int ind) {
		if(ind < 0 || ind >= _levelScrollPositions.Count) return;
		scroll.horizontalNormalizedPosition = _levelScrollPositions[ind];
	}
	
	public void PlaceMapFriends() {
		if(SZ3Friends.friends == null) return;
		
		// Old markers are destroyed first so that a refresh does not stack duplicates.
		for(int i = 0; i < _mapFriends.Count; i++) {
			Destroy(_mapFriends[i].gameObject);
		}
		_mapFriends.Clear();
		
		for(int i = 0; i < SZ3Friends.friends.Count; i++) {
			// A negative highest level gets no marker; levels past the end of the path clamp to
			// its last point.
			if(SZ3Friends.friends[i].highestLevel < 0) continue;
			
			int ind = Mathf.Min(SZ3Friends.friends[i].highestLevel, _levelScrollPositions.Count - 1);
			UIMapFriend friend = Instantiate(friendPrefab);
			Transform friendTransform = friend.transform;
			friendTransform.SetParent(scrollParent);
			friendTransform.localPosition = _levelLocalPositions[ind] + offset;
			friend.Initialize(SZ3Friends.friends[i]);
			_mapFriends.Add(friend);
		}
	}
}
