/*
 * Editor-only level state: the starting area and point, plus settings selections that are
 * deep-copied by the copy constructor.
 */
using System;

[Serializable]
public class LevelEditorData 
{
	public int startingArea;
	public int startingPoint;
	public LevelSettingsSelections selections;

	public LevelEditorData() {}

	public LevelEditorData(LevelEditorData d) {
		startingArea = d.startingArea;
		startingPoint = d.startingPoint;
		selections = new LevelSettingsSelections(d.selections);
	}

}
