using UnityEngine;

public class BonusPoints : BonusItem {
	public BonusPointSelectionType selectionType;
	public BonusPointCountType countType;
	public int countValue;
	public int bonusCount;
	
	public override BonusItemData GetData (LevelManager m) {
		ZombieGoal[] goals = m.zombieGoals;
		BonusItemData data = new BonusItemData(this);
		
		// figure out which type of select we use
		if (selectionType == BonusPointSelectionType.ALL) {
			data.itemName = "Points for all zombies";
			
			// ALL sizes the reward by the largest remaining count. When every goal is complete, or
			// there are none, the count comes out as bonusCount.
			int highest = 0;
			for (int i = 0; i < goals.Length; i++) {
				if (goals[i].remaining > highest) { highest = goals[i].remaining; }
			}
			data.count = GetCount(highest);
			
			return data;
		} else {
			int goal = -1;
			
			// get the goal if selecting by most or least
			switch (selectionType) {
				// Ties keep the first goal. If every goal is complete, goal stays -1 and a random
				// goal is picked.
				case BonusPointSelectionType.MOSTNEEDED:
					int most = 0;
					for (int i = 0; i < goals.Length; i++) {
						if (goals[i].remaining > most) {
							most = goals[i].remaining;
							goal = i;
						}
					}
					break;
				case BonusPointSelectionType.LEASTNEEDED:
					int least = int.MaxValue;
					bool allComplete = true;

					for (int i = 0; i < goals.Length; i++) {
						if (goals[i].remaining > 0) allComplete = false;

						// Completed goals are skipped, so the smallest nonzero remaining count
						// wins.
						if (goals[i].remaining > 0 && goals[i].remaining < least) {
							least = goals[i].remaining;
							goal = i;
						}
					}

					if (allComplete) goal = -1;

					break;
			}
			
			// if a random was selected, calculate to see which index is correct
			if (goal == -1) {
				// The random fallback requires at least one goal.
				goal = Random.Range(0, goals.Length);
			}
			
			// set everything in the bonus item based on the selected goal
			data.itemName = goals[goal].settings.displayName + " points";
			data.count = GetCount(goals[goal].remaining);
			data.index = goal;
			
			return data;
		}
	}
	
	public override void Select (LevelManager m, BonusItemData d, Vector3 pos) {
		ZombieGoal[] goals = m.zombieGoals;
		
		// if we select all, just give everyone the points:
		if (selectionType == BonusPointSelectionType.ALL) {
			for (int i = 0; i < goals.Length; i++) {
				m.hud.points.AddPoints(goals[i], d.count, pos);
			}
		} else { // otherwise, just give the specific one:
			// Uses the goal index captured in GetData, so the goal order must not change between
			// offer and selection.
			m.hud.points.AddPoints(goals[d.index], d.count, pos);
		}
	}
	
	/// <summary>
	/// With needed 5, countValue -2 gives 3, and countValue -7 gives 4. With needed 1 and
	/// countValue -3, the result is 1.
	/// </summary>
	protected int GetCount (int needed) {
		// if needed is 0, return the bonusCount
		if (needed == 0) { return bonusCount; }
		
		// if selecting by amount, just return that amount
		if (countType == BonusPointCountType.AMOUNT) { return countValue; }
		
		// otherwise, calculate the value to return:
		int count = needed + countValue;
		if (count <= 0) {
			count = needed - 1; // a negative countValue can produce zero or fewer
		}
		if (count <= 0) {
			return needed; // this still happens if needed is 1. If so, just return the needed amount.
		}
		return count;
	}
}
