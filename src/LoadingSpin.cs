/*
 * Spins the object about z with iTween, one full linear turn every three seconds on a loop, while
 * speed only advances the angle field.
 */
using UnityEngine;

public class LoadingSpin : MonoBehaviour
{
	public float speed;
	
	private float angle;

	// Use this for initialization
	void Start ()
	{
		iTween.RotateBy(this.gameObject, iTween.Hash("z", 1f, "time", 3f, "easetype", "linear", "looptype", iTween.LoopType.loop));
	}

	// Update is called once per frame
	void Update ()
	{
		angle += Time.deltaTime * speed;
		// Subtracting 2π keeps angle within one turn instead of letting the float grow without
		// bound.
		if (angle > Mathf.PI * 2) {
			angle -= Mathf.PI * 2;
		}
	}
}
