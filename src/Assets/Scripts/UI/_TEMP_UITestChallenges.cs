/*
 * Extends a tweened panel so a single level can be launched by its index in the directory's
 * single-level list. The last valid number is kept in PlayerPrefs and filled in each time the
 * panel shows.
 */
using UnityEngine;
using UnityEngine.UI;
public class _TEMP_UITestChallenges : TweenVisible
{	
	public InputField numberInput;
	
	public override void Show (System.Action callback, float additionalDelay)
	{
		base.Show (callback, additionalDelay);
		
		numberInput.text = PlayerPrefs.GetInt("TEMP_TESTCHALLENGENUMBER", 0).ToString();
	}
	
	public void PlaySelectedLevel() {
		int number;
		// Input that doesn't parse, or that falls outside 0 to singleLevels.Length minus 1, is
		// ignored. Nothing is saved or loaded in that case.
		bool parsed = int.TryParse(numberInput.text, out number);
		if(!parsed)
			return;
		
		if(number < 0 || number >= _TEMP_Progress.levelsDirectory.singleLevels.Length)
			return;
		
		PlayerPrefs.SetInt("TEMP_TESTCHALLENGENUMBER", number);
		LevelConfig.levelId = _TEMP_Progress.levelsDirectory.singleLevels[number].levelId;
		UIPersistentElements.instance.BeginLoadScene(DoLoadLevel);
	}
	
	protected void DoLoadLevel() {
		Application.LoadLevel("game");
	}
	
}
