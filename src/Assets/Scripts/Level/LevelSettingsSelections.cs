/*
 * Keeps a set of non-overlapping rectangular grid selections for the level editor and applies move
 * and duplicate operations to what they contain. SelectionArea wraps one GridSelection. It finds
 * the scene transforms under a root whose positions fall inside it, draws it as a gizmo, and
 * forwards moves or copies to the grid, destructible grid and spawn manager.
 * LevelSettingsSelections owns the list and the level settings that supply width, height and
 * scale. It checks range and overlap before each change and hands the work to the matching area.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SelectionArea
{
	public GridSelection selection;

	public SelectionArea(GridSelection s)
	{
		selection = s;
	}

	public SelectionArea(SelectionArea a)
	{
		selection = a.selection;
	}

	/// <summary>
	/// Gathers every transform under t, t included, except those with DestructibleBlocks, and keeps
	/// the ones whose localPosition lies in the selection bounds. localPosition is relative to each
	/// transform's own parent.
	/// </summary>
	public List<Transform> GetSelectedItems(Transform t, int w, int h, int s)
	{
		Transform[] ts = t.GetComponentsInChildren<Transform>();
		Bounds sBounds = selection.GetBounds(w, h, s);

		List<Transform> selected = new List<Transform>(ts.Length);
		for (int i = 0; i < ts.Length; i++)
		{
			if (ts[i].GetComponent<DestructibleBlocks>())
			{
				continue;
			}

			if (!sBounds.Contains(ts[i].localPosition))
			{
				continue;
			}

			selected.Add(ts[i]);
		}
		return selected;
	}

	public void ShiftSelection(Transform t, Grid g, DestructibleBlockGrid b, LevelSpawnManager s, GridSelection newSelection)
	{
		// Items are gathered before anything moves, so they are picked from the old area.
		List<Transform> selected = GetSelectedItems(t, s.settings.width, s.settings.height, s.settings.scale);

		// The grid and destructible grid receive copies built with the settings scale, while the
		// spawn manager gets the selections as passed.
		GridSelection oldSelection = new GridSelection(selection, s.settings.scale);
		GridSelection newGSelection = new GridSelection(newSelection, s.settings.scale);
		g.MoveSelection(oldSelection, newGSelection, false);
		b.MoveSelection(oldSelection, newGSelection, false);
		s.MoveSelection(selection, newSelection, false);

		// Each item shifts by the gap between the new and old bounds centres; selection still
		// holds the old area until the last step.
		for (int i = 0; i < selected.Count; i++)
		{
			selected[i].Translate(newSelection.GetBounds(s.settings.width, s.settings.height, s.settings.scale).center - selection.GetBounds(s.settings.width, s.settings.height, s.settings.scale).center);
		}

		selection = newSelection;
	}

	/// <summary>
	/// Copies contents by passing dupe as true; scene transforms are not copied, and this area
	/// keeps its own selection.
	/// </summary>
	public void DupeSelection(Grid g, DestructibleBlockGrid b, LevelSpawnManager s, GridSelection newSelection)
	{
		GridSelection oldSelection = new GridSelection(selection, s.settings.scale);
		GridSelection newGSelection = new GridSelection(newSelection, s.settings.scale);
		g.MoveSelection(oldSelection, newGSelection, true);
		b.MoveSelection(oldSelection, newGSelection, true);
		s.MoveSelection(selection, newSelection, true);
	}

	public void Draw(int w, int h, int s)
	{
		Bounds b = selection.GetBounds(w, h, s);

		// Uses whatever colour the caller set, drawing a quarter-opaque fill and then a solid
		// outline.
		Color c = Gizmos.color;
		c.a = 0.25f;
		Gizmos.color = c;
		Gizmos.DrawCube(b.center, b.size);
		c.a = 1;
		Gizmos.color = c;
		Gizmos.DrawWireCube(b.center, b.size);
	}
}

[Serializable]
public class LevelSettingsSelections
{
	[SerializeField]
	[HideInInspector]
	protected List<SelectionArea> _selections;

	[HideInInspector]
	[SerializeField]
	protected LevelBaseSettings _settings;

	/// <summary>
	/// -1 means no selection; Draw shows this index in green and the others in blue.
	/// </summary>
	[HideInInspector]
	public int selectedIndex = -1;

	public LevelSettingsSelections(LevelBaseSettings s)
	{
		_settings = s;
		_selections = new List<SelectionArea>();
	}

	/// <summary>
	/// Builds a new SelectionArea wrapper for each entry and keeps the same settings.
	/// </summary>
	public LevelSettingsSelections(LevelSettingsSelections s)
	{
		_settings = s._settings;
		_selections = new List<SelectionArea>(s._selections.Count);
		for (int i = 0; i < s._selections.Count; i++)
		{
			_selections.Add(new SelectionArea(s._selections[i]));
		}
	}

	public int count
	{
		get
		{
			if (_selections == null)
			{
				return 0;
			}
			return _selections.Count;
		}
	}

	/// <summary>
	/// Out-of-range reads return default(GridSelection); writes that are out of range or overlap
	/// another area are ignored.
	/// </summary>
	public GridSelection this[int ind]
	{
		get
		{
			if (ind >= 0 && ind < _selections.Count)
			{
				return _selections[ind].selection;
			}

			return default(GridSelection);
		}
		set
		{
			if (ind < 0 || ind >= _selections.Count)
			{
				return;
			}

			if (!SelectionValid(value, ind))
			{
				return;
			}

			_selections[ind].selection = value;
		}
	}

	public void AddSelection(GridSelection s)
	{
		if (!SelectionValid(s))
 		{
			Debug.Log("invalid");
			return;
		}

		_selections.Add(new SelectionArea(s));
	}

	/// <summary>
	/// No range check here; an invalid index throws from List.RemoveAt.
	/// </summary>
	public void RemoveSelection(int ind)
	{
		_selections.RemoveAt(ind);
	}

	public void Draw()
	{
		if (_selections == null)
		{
			return;
		}

		for (int i = 0; i < _selections.Count; i++)
		{
			Gizmos.color = i == selectedIndex ? Color.green : Color.blue;

			_selections[i].Draw(_settings.width, _settings.height, _settings.scale);
		}
	}

	public Bounds GetSelectionBounds(int ind)
	{
		return _selections[ind].selection.GetBounds(_settings.width, _settings.height, _settings.scale);
	}

	public Bounds GetBoundsFromSelection(GridSelection s)
	{
		return s.GetBounds(_settings.width, _settings.height, _settings.scale);
	}

	public GridSelection GetSelectionFromBounds(Bounds b)
	{
		return new GridSelection(b, _settings.width, _settings.height, _settings.scale);
	}

	public List<Transform> GetSelectedItems(Transform t, int ind)
	{
		return _selections[ind].GetSelectedItems(t, _settings.width, _settings.height, _settings.scale);
	}

	public void ShiftSelection(Transform t, Grid g, DestructibleBlockGrid b, LevelSpawnManager s, GridSelection newSelection, int ind)
	{
		// The new area must fit the settings' width and height and must not overlap any area other
		// than the one being moved.
		if (!newSelection.CheckValid(_settings.width, _settings.height))
		{
			return;
		}

		if (!SelectionValid(newSelection, ind))
		{
			return;
		}

		_selections[ind].ShiftSelection(t, g, b, s, newSelection);
	}

	public void DuplicateSelection(Grid g, DestructibleBlockGrid b, LevelSpawnManager s, GridSelection newSelection, int ind)
	{
		if (!newSelection.CheckValid(_settings.width, _settings.height))
		{
			return;
		}

		// Overlap is checked against every area, the source included, so a copy cannot overlap its
		// original.
		if (!SelectionValid(newSelection))
		{
			return;
		}

		_selections[ind].DupeSelection(g, b, s, newSelection);
		_selections.Add(new SelectionArea(newSelection));
	}

	public void ClearAllSelections()
	{
		_selections = new List<SelectionArea>();
	}

	/// <summary>
	/// A selection is valid when its bounds intersect no stored area's bounds, skipping the area at
	/// ignoreIndex.
	/// </summary>
	protected bool SelectionValid(GridSelection s, int ignoreIndex = -1)
	{
		Bounds sBounds = s.GetBounds(_settings.width, _settings.height, _settings.scale);

		for (int i = 0; i < _selections.Count; i++)
		{
			if (i == ignoreIndex)
			{
				continue;
			}

			if (_selections[i].selection.GetBounds(_settings.width, _settings.height, _settings.scale).Intersects(sBounds))
			{
				return false;
			}
		}
		return true;
	}
}
