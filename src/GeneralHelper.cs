/*
 * Keeps one shared set of helpers for the NGUI widgets: setters for text, color, alpha and sprite
 * name, number and countdown formatting, conversion between DateTime and Unix seconds, and a
 * linear iTween move.
 */
using UnityEngine;
using System;
using System.Globalization;

// small helpers for the widgets, numbers and dates
public class GeneralHelper : MonoBehaviour {
	public static GeneralHelper instance;

	static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	void Awake() {
		// A second copy destroys its whole GameObject, with every other component on it.
		if(instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
	}

	public void ChangeText(UILabel label, string text) {
		label.text = text;
	}

	public void ChangeColor(UIWidget widget, Color color) {
		widget.color = color;
	}

	public void ChangeChildText(Transform parent, string childName, string text) {
		ChangeText(parent.Find(childName).GetComponent<UILabel>(), text);
	}

	public void ChangeTextAlpha(UILabel label, float alpha) {
		label.alpha = alpha;
	}

	public void ChangeSpriteAlpha(UISprite sprite, float alpha) {
		sprite.alpha = alpha;
	}

	// makePixelPerfect is left alone: the sprites here keep the size they were given
	public void ChangeSprite(UISprite sprite, string spriteName, bool makePixelPerfect) {
		sprite.spriteName = spriteName;
	}

	// 2500 -> "2,500"
	public string FormatDisplayValue(float val) {
		// Rounds to a whole number with a comma every three digits: 2499.6 gives "2,500".
		return val.ToString("#,0", CultureInfo.InvariantCulture);
	}

	// 3725 -> "01:02:05"
	public string FloatToTime(float seconds) {
		// Negative time shows as 00:00:00, fractions are cut off and hours do not wrap: 90000
		// gives "25:00:00".
		int s = (int)Mathf.Max(0f, seconds);
		return string.Format("{0:00}:{1:00}:{2:00}", s / 3600, s / 60 % 60, s % 60);
	}

	public double DateTimeToUnixTimestamp(DateTime dateTime) {
		// The date is turned to UTC before the epoch is taken off, so a local time and its UTC
		// form give the same count.
		return (dateTime.ToUniversalTime() - epoch).TotalSeconds;
	}

	public DateTime UnixTimeStampToDateTime(double unixTimeStamp) {
		return epoch.AddSeconds(unixTimeStamp).ToLocalTime();
	}

	public string DateTimeToStringDateOnly(DateTime dateTime) {
		return dateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
	}

	public void MoveToObject(GameObject obj, float x, float y, bool isLocal, float time, GameObject oncompleteTarget, string oncomplete) {
		iTween.MoveTo(obj, iTween.Hash("x", x, "y", y, "islocal", isLocal, "time", time, "easetype", iTween.EaseType.linear, "oncompletetarget", oncompleteTarget, "oncomplete", oncomplete));
	}
}
