using UnityEngine;

/// <summary>
/// The wheel of fortune: 12 slots, slot i centred at i*30 degrees. It turns from the server's answer
/// (StartSpin) and, once stopped, slows down to stand on the slot that the server chose.
/// </summary>
public class SpinWheel : MonoBehaviour {
	public static SpinWheel instance;

	public Transform wheel;
	public UILabel[] textPrizes;
	public float spinSpeed;
	public float stopTime;

	[HideInInspector]
	public bool wheelIsSpinning;

	float[] prizes = new float[12];
	int chosenSlot, wonPoints, newPoints, newStars;
	bool isStopping;
	float angle, startAngle, endAngle, stopTimer;

	void Awake() {
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	void Update() {
		if(!wheelIsSpinning)
			return;

		if(!isStopping) {
			angle = Mathf.Repeat(angle + spinSpeed * Time.deltaTime, 360f);
		} else {
			stopTimer += Time.deltaTime;
			float t = Mathf.Clamp01(stopTimer / stopTime);
			// t * (2 - t) slows evenly from full speed to a stand on endAngle
			angle = stopTimer < stopTime ? Mathf.Repeat(Mathf.Lerp(startAngle, endAngle, t * (2f - t)), 360f) : chosenSlot * 30f;
		}
		wheel.localEulerAngles = new Vector3(0f, 0f, angle);

		if(isStopping && stopTimer >= stopTime) {
			WheelStopped();
		}
	}

	public void UpdateWheelPrize(int slot, float prize) {
		prizes[slot] = prize;
		GeneralHelper.instance.ChangeText(textPrizes[slot], GeneralHelper.instance.FormatDisplayValue(prize));
	}

	public void StartSpin(int slot, int addedPoints, int totalPoints, int stars) {
		Debug.Log("StartSpin slot : " + slot + ", added : " + addedPoints + ", total : " + totalPoints + ", stars : " + stars);
		chosenSlot = slot;
		wonPoints = addedPoints;
		newPoints = totalPoints;
		newStars = stars;
		isStopping = false;
		wheelIsSpinning = true;
		AppHelper.instance.spriteSpinButton.gameObject.SetActive(false);
		AppHelper.instance.spriteStopButton.gameObject.SetActive(true);
	}

	public void StopTheWheel() {
		if(!wheelIsSpinning || isStopping)
			return;

		Debug.Log("StopTheWheel");
		isStopping = true;
		stopTimer = 0f;
		startAngle = angle;
		// a full turn and then on to the chosen slot
		endAngle = angle + 360f + Mathf.Repeat(chosenSlot * 30f - angle, 360f);
	}

	void WheelStopped() {
		Debug.Log("wheel stands on slot " + chosenSlot + ", prize : " + prizes[chosenSlot]);
		wheelIsSpinning = false;
		isStopping = false;
		AppHelper.instance.spriteSpinButton.gameObject.SetActive(true);
		AppHelper.instance.spriteStopButton.gameObject.SetActive(false);

		UserHelper.instance.points = newPoints;
		UserHelper.instance.stars = newStars;
		UserHelper.instance.AddPoints(0);
		GeneralHelper.instance.ChangeText(AppHelper.instance.textSpinScore, GeneralHelper.instance.FormatDisplayValue(newPoints));

		AppHelper.instance.OpenPopUpBox(newPoints, newStars, -1, -1, wonPoints, -1, -1, -1, -1, -1);
		AppHelper.instance.UpdateTimeToDisplayFbShareButton();
	}
}
