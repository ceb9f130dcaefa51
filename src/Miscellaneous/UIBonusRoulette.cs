/*
 * Shows a weighted prize wheel. Show builds one UIBonusItem per bonus entry and pauses game time.
 * UpdateInput starts a single roll on the first touch, and DoRoll picks the result by weight,
 * flickers a marker over random items, applies the chosen bonus to the LevelManager and closes the
 * wheel. Initialize must run first to supply the manager. The animation uses unscaled time because
 * Time.timeScale is 0 while the wheel is shown; it is restored to 1 at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIBonusItem : MonoBehaviour
{
	public Text text;
	public Text count;
	public Vector3 markerPosition;

	protected Vector3 _worldMarkerPosition;
	protected BonusItemData _data;
	
	public UIBonusItem() {}
	public void SetData(BonusItemData d)
	{
		text.text	= d.itemName;
		count.text	= "x" + d.count;
		_data		= d;
		
		_worldMarkerPosition	= transform.TransformPoint(markerPosition);
	}
	
	public void PlaceMarker(Transform marker)
	{
		// The marker offset is added in world space, so it ignores the item's rotation and scale.
		marker.position	= transform.position + markerPosition;
	}
	
	public void Select(LevelManager m)
	{
		_data.Select(m, transform.position + markerPosition);
	}
}

public class UIBonusRoulette : MonoBehaviour
{
	public UIBonusItem		itemPrefab;
	public Transform		itemParent;
	public				Transform marker;

	public bool shown {
		get { return gameObject.activeSelf; }
	}
	
	protected LevelManager				_manager;
	protected BonusSettings				_settings;
	protected UIBonusItem[]				_items;
	protected float						_total;
	protected bool						_rolled;
	
	public UIBonusRoulette() {}
	public void Initialize(LevelManager m)
	{
		_manager					= m;
		gameObject.SetActive(false);
	}
	
	public void Show(BonusSettings settings)
	{
		gameObject.SetActive(true);
		marker.gameObject.SetActive(false);
		
		var data					= settings.GetData(_manager);
		_settings					= settings;
		// Items from a previous show are destroyed before the list is rebuilt.
		if( _items != null ) {
			for( int i = 0; i < _items.Length; ++i ) { Destroy(_items[i].gameObject); }
		}
		_items						= new UIBonusItem[data.Length];
		_total						= 0f;
		for( int i = 0; i < data.Length; ++i ) {
			_items[i]				= Instantiate(itemPrefab);
			_items[i].transform.SetParent(itemParent, false);
			_items[i].gameObject.SetActive(true);
			_items[i].SetData(data[i]);
			// settings.items is read at the same index as data, so the two arrays must line up.
			_total					+= settings.items[i].weight;
		}
		
		Time.timeScale				= 0f;
		
		_rolled						= false;
	}
	
	public void UpdateInput()
	{
		if( _rolled ) { return; }
		
		// Only the first input is read, and only on the frame it begins.
		var inp	= InputManager.inputs[0];
		if( inp.inputPhase != InputPhase.BEGAN ) { return; }
		
		_rolled	= true;
		
		StartCoroutine(DoRoll());
	}
	
	protected IEnumerator DoRoll()
	{
		marker.gameObject.SetActive(true);
		
		var time		= 0f;
		var roll		= Random.Range(0f, _total);
		var ind			= 0;
		// Walks the cumulative weights. With weights 1, 3, 1 (total 5), a roll of 2.5 passes item
		// 0 (leaving 1.5) and stops at item 1. The last item takes any remainder.
		while( ind < _items.Length - 1 && roll >= _settings.items[ind].weight ) {
			roll		-= _settings.items[ind].weight;
			++ind;
		}
		
		var wait = 0.025f;
		// Fifteen random hops whose pause grows by 0.025 s each (0, 0.025 … 0.35 s), about 2.6 s
		// in total. These spots are for show and do not affect the result.
		for (int i = 0; i < 15; ++i) {
			int spot = Random.Range(0, _items.Length);
			_items[spot].PlaceMarker(marker);
			time = 0f;
			while( time < wait * i ) {
				time += Time.unscaledDeltaTime;
				yield return 0;
			}
		}

		_items[ind].PlaceMarker(marker);
		_items[ind].Select(_manager);
		
		time			= 0f;
		// Holds the result on screen for 2.5 s of real time before closing.
		while( time < 2.5f ) { time += Time.unscaledDeltaTime; yield return 0; }
		
		gameObject.SetActive(false);
		
		Time.timeScale	= 1f;
	}
	
}
