/// <summary>
/// Plain record of one check-in: a place name, its longitude and latitude, a purpose and a time,
/// all set once by the constructor.
/// </summary>
public class CheckIn {

	public float time;
	public string place;
	public double longitude;
	public double latitude;
	public string purpose;

	public CheckIn(string thePlace, double theLongitude, double theLatitude, string thePurpose, float theTime)
	{
		place = thePlace;
		longitude = theLongitude;
		latitude = theLatitude;
		purpose = thePurpose;
		time = theTime;
	}

}
