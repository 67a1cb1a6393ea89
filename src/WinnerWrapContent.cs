using UnityEngine;

public class WinnerWrapContent : UIWrapContent
{
	protected override void UpdateItem (Transform item, int index)
	{
		int ind = Mathf.RoundToInt(item.localPosition.y / this.itemSize) - 1;

		ind = -ind;

		int minIndex = 3;

		if (WinnerDetailsHelper.instance != null && WinnerDetailsHelper.instance.winnersIsSet)
        {
			minIndex = WinnerDetailsHelper.instance.winnersList.Count;
		}
		
		if(ind <= 0)
		{
			if(ind%minIndex == 0)
			{
				ind = minIndex;
			}
			else
			{
				ind = (minIndex * (-ind/minIndex) + ind) + minIndex;
			}
		}
		else if(ind > minIndex)
		{
			if(ind%minIndex == 0)
			{
				ind = minIndex;
			}
			else
			{
				ind = ind - (minIndex*(ind/minIndex));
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
