/*
 * Shows one saved progress record in the conflict window: the level one-based (currentLevel 0
 * shows 1) and the gold amount. Choose reports this record to the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISZ3ProgressData : MonoBehaviour 
{	
	public UIConflictWindow					conflictWindow;
		
	public SZ3ProgressData					data
	{
		get;
		protected set;
	}
	
	public Text								levelIndex;
	public Text								gold;
	
	public void SetData(SZ3ProgressData d)
	{
		data = d;
		
		levelIndex.text = (data.currentLevel + 1).ToString();
		gold.text = data.gold.amount.ToString();
	}
	
	public void Choose()
	{
		conflictWindow.ChooseProgressData(this);
	}
}
