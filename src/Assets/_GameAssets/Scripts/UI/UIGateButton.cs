/*
 * A map button for the gate at one level. It hides gates below the current level. At the current
 * level, with a gate level of zero or more, it becomes clickable, shows a checkmark for each gate
 * level passed above 0, 1 and 2, and nests itself under a spiral object. It redraws on each
 * current-level change, and a click on the current gate asks the Menu to show the gate info.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGateButton : MonoBehaviour, IPointerClickHandler
{
	public GameObject checkmark0;
	public GameObject checkmark1;
	public GameObject checkmark2;

	public Transform spiralPrefab;
	
	protected Menu _menu;
	protected int _level;
	protected Transform _spiral;
	
	public void Initialize(Menu m, int l)
	{
		_menu = m;
		_level = l;

		RefreshCurrentLevel();

		_TEMP_Progress.progress.onCurrentLevelChanged += RefreshCurrentLevel;
	}

	private void OnDestroy()
	{
		_TEMP_Progress.progress.onCurrentLevelChanged -= RefreshCurrentLevel;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (_level != _TEMP_Progress.progress.currentLevel || _TEMP_Progress.progress.currentGateLevel < 0)
			return;

		_menu.ShowGateInfo(_TEMP_Progress.levelsDirectory.organizedGates[_TEMP_Progress.progress.currentLevel], _TEMP_Progress.progress.currentGateLevel);
	}

	protected void RefreshCurrentLevel()
	{
		bool current = _level == _TEMP_Progress.progress.currentLevel && _TEMP_Progress.progress.currentGateLevel >= 0;
		// Example with current level 5: gate 7 shows, gate 3 hides, and gate 5 shows only with a
		// gate level of zero or more.
		gameObject.SetActive(_level > _TEMP_Progress.progress.currentLevel || current);
		GetComponent<Button>().interactable = current;

		checkmark0.SetActive(current && _TEMP_Progress.progress.currentGateLevel > 0);
		checkmark1.SetActive(current && _TEMP_Progress.progress.currentGateLevel > 1);
		checkmark2.SetActive(current && _TEMP_Progress.progress.currentGateLevel > 2);

		if (current)
			CreateSpiral();
		else if(_spiral != null)
		{
			// The button is moved out before the spiral is destroyed; as the spiral's child it
			// would be destroyed too.
			transform.SetParent(_spiral.parent);
			Destroy(_spiral.gameObject);
		}
	}

	protected void CreateSpiral()
	{
		if (_spiral != null)
			return;

		_spiral = Instantiate(spiralPrefab);
		_spiral.position = transform.position;
		_spiral.SetParent(transform.parent);
		_spiral.localScale = Vector3.one;
		// As the spiral's child, the button follows the spiral's transform.
		transform.SetParent(_spiral);
	}
}
