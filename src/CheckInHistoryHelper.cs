/*
 * Holds the labels and coordinates for one check-in history row, and its button handler checks
 * that both the purpose and time labels have text.
 */
using UnityEngine;

public class CheckInHistoryHelper : MonoBehaviour
{
	public UILabel textNumber;
	public UILabel textAddress;
	public UILabel textTime;
	public UILabel textPurpose;
	public double latitude;
	public double longitude;

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void ButtonPressed()
	{
		if(!string.IsNullOrEmpty(textPurpose.text) && !string.IsNullOrEmpty(textTime.text))
		{
		}
	}
}
