/*
 * Maps each recycled row of a wrapping scroll list to a winner entry, based on the row's vertical
 * position, so rows cycle through the list as it scrolls, then refills that row.
 */
using UnityEngine;

public class WinnerWrapContent : UIWrapContent
{
	protected override void UpdateItem (Transform item, int index)
	{
		// Rows stack downward, so y = 0 gives 1 and y = -itemSize gives 2: a 1-based index before
		// wrapping.
		int ind = Mathf.RoundToInt(item.localPosition.y / this.itemSize) - 1;

		ind = -ind;

		int numWinners = 3;

		if (WinnerDetailsHelper.instance != null && WinnerDetailsHelper.instance.winnersIsSet)
        {
			numWinners = WinnerDetailsHelper.instance.winnersList.Count;
		}
		
		if(ind <= 0)
		{
			if(ind%numWinners == 0)
			{
				ind = numWinners;
			}
			else
			{
				// Folds the index into the range 1..numWinners. With 3 entries, -1 gives 0 + -1 +
				// 3 = 2, and above the range, 5 gives 5 - 3 = 2.
				ind = (numWinners * (-ind/numWinners) + ind) + numWinners;
			}
		}
		else if(ind > numWinners)
		{
			if(ind%numWinners == 0)
			{
				ind = numWinners;
			}
			else
			{
				ind = ind - (numWinners*(ind/numWinners));
			}
		}

		if (WinnerDetailsHelper.instance != null && WinnerDetailsHelper.instance.winnersIsSet)
		{
			WinnerItemHelper script = item.GetComponent<WinnerItemHelper>();
			if (script != null)
			{
                WinnerDetailsHelper.instance.UpdateItemSet(script, ind-1);
			}
		}
		
        base.UpdateItem(item, index);
	}
}
