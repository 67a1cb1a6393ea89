/*
 * Makes the object pulse in scale over and over: after delay seconds, iTween punches x and y by
 * scaleX and scaleY over time seconds, then repeats.
 */
using UnityEngine;

public class Wobble : MonoBehaviour {

	public float scaleX = 0.1f;
	public float scaleY = 0.1f;
	public float time = 2;
	public float delay = 5;
	// Use this for initialization
	void Start () 
	{

		iTween.PunchScale( this.gameObject, iTween.Hash("x", scaleX, "y", scaleY, "time", time, "delay", delay, "easetype", "linear", "looptype", iTween.LoopType.loop));
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
