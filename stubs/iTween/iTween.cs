// Stand-in for iTween: a tween is an iTween component on its target that advances over frame time (linear only)
// and sends onupdate / oncomplete with SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }
	public enum LoopType { none, loop }

	Hashtable args;
	string kind;
	float elapsed;
	bool started;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd argument count drops the last key here and still returns the table, unlike
		// iTween, which logs an error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch"); }

	static void Launch(GameObject target, Hashtable args, string kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.kind = kind;
	}

	float Get(string key, float def)
	{
		return args.Contains(key) ? Convert.ToSingle(args[key]) : def;
	}

	bool IsLocal { get { return args["islocal"] is true; } }

	void Begin()
	{
		Vector3 amount = new Vector3(Get("x", 0), Get("y", 0), Get("z", 0));
		if (kind == "move") {
			from = IsLocal ? transform.localPosition : transform.position;
			to = new Vector3(Get("x", from.x), Get("y", from.y), Get("z", from.z));
		} else if (kind == "value") {
			from.x = Get("from", 0);
			to.x = Get("to", 1);
		} else if (kind == "rotate") {
			from = transform.localEulerAngles;
			to = from + amount * 360f;
		} else {
			from = transform.localScale;
			to = amount;
		}
	}

	void Apply(float t)
	{
		if (kind == "move") {
			if (IsLocal) transform.localPosition = Vector3.Lerp(from, to, t);
			else transform.position = Vector3.Lerp(from, to, t);
		} else if (kind == "value") {
			Send("onupdate", "onupdatetarget", Mathf.Lerp(from.x, to.x, t));
		} else if (kind == "rotate") {
			transform.localEulerAngles = Vector3.Lerp(from, to, t);
		} else {
			transform.localScale = from + to * (Mathf.Sin(t * Mathf.PI * 3f) * (1f - t));
		}
	}

	void Send(string key, string targetKey, object arg)
	{
		if (!args.Contains(key)) return;
		GameObject target = args[targetKey] as GameObject ?? gameObject;
		target.SendMessage((string)args[key], arg);
	}

	void Update()
	{
		if (args == null) return;
		elapsed += Time.deltaTime;
		float delay = Get("delay", 0), time = Get("time", 1);
		if (elapsed < delay) return;
		if (!started) {
			started = true;
			Begin();
		}
		float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t);
		if (t < 1f) return;
		Send("oncomplete", "oncompletetarget", null);
		// Only a LoopType value repeats the tween here; iTween also takes the loop type as a
		// string, which this stub treats as no loop.
		if (args["looptype"] is LoopType loop && loop != LoopType.none) {
			elapsed = 0;
			Apply(0);
		} else {
			Destroy(this);
		}
	}
}
