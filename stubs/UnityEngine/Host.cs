// Stand-in for the Unity player loop: wakes the scene (every Awake before any Start), runs frames (Start before the
// first Update, Update each frame while active, then the coroutines), sends OnApplicationPause, and calls the
// scripts' messages by name as the engine does, private methods included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Host keeps every GameObject and every running Coroutine in static lists. Step runs a
	/// coroutine to its next yield and records what it waits for, and RunCoroutines resumes the
	/// ready ones at most once a frame, end-of-frame waits last. Exceptions from messages and
	/// coroutines are kept in exceptions as well as logged, and Reset clears all this static state
	/// between runs.
	/// </summary>
	public class YieldInstruction
	{
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator root;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeAt;
		internal int steppedFrame;
		internal bool done;
	}

	public static class Host
	{
		public static List<GameObject> objects = new List<GameObject>();
		public static List<Exception> exceptions = new List<Exception>();
		public static bool started, quit;
		internal static float time, deltaTime;
		internal static int frameCount;
		static List<Coroutine> coroutines = new List<Coroutine>();

		// Awake for every component on an active object, in the order the scene holds them.
		public static void Start()
		{
			started = true;
			foreach (GameObject obj in objects.ToArray()) {
				if (obj.activeInHierarchy) {
					foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>()) Awake(behaviour);
				}
			}
		}

		/// <summary>
		/// Only Start, Update and the coroutines run here; unlike Unity, LateUpdate, FixedUpdate,
		/// OnEnable and OnDisable are never sent.
		/// </summary>
		public static void Frame(float dt)
		{
			deltaTime = dt;
			time += dt;
			frameCount++;
			List<MonoBehaviour> running = Behaviours();
			foreach (MonoBehaviour behaviour in running) {
				if (!behaviour.started && IsRunning(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in running) {
				if (behaviour.started && IsRunning(behaviour)) Call(behaviour, "Update", null);
			}
			RunCoroutines(false);
			RunCoroutines(true);
		}

		public static void Pause(bool pause)
		{
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (IsRunning(behaviour)) Call(behaviour, "OnApplicationPause", pause);
			}
		}

		public static void Reset()
		{
			foreach (GameObject obj in objects.ToArray()) {
				if (obj.transform.parent == null) Object.Destroy(obj);
			}
			objects.Clear();
			coroutines.Clear();
			exceptions.Clear();
			started = quit = false;
			time = deltaTime = 0f;
			frameCount = 0;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
		}

		static bool IsRunning(MonoBehaviour behaviour)
		{
			return behaviour.awoken && behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Awake(MonoBehaviour behaviour)
		{
			if (behaviour == null || behaviour.awoken || behaviour.destroyed) return;
			behaviour.awoken = true;
			Call(behaviour, "Awake", null);
		}

		// SetActive(true): the components below that were never awake wake now.
		internal static void Wake(GameObject obj)
		{
			if (!started || !obj.activeInHierarchy) return;
			foreach (MonoBehaviour behaviour in obj.GetComponents<MonoBehaviour>()) Awake(behaviour);
			foreach (Transform child in obj.transform) Wake(child.gameObject);
		}

		internal static MethodInfo Find(Type type, string methodName, int argCount)
		{
			for (Type t = type; t != null; t = t.BaseType) {
				MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == methodName && m.GetParameters().Length <= argCount)
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				if (method != null) return method;
			}
			return null;
		}

		// Calls a message by name; an exception is logged and the frame goes on, as in the engine.
		internal static bool Call(MonoBehaviour behaviour, string methodName, object value)
		{
			MethodInfo method = Find(behaviour.GetType(), methodName, value == null ? 0 : 1);
			if (method == null) return false;
			try {
				object result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { value });
				if (result is IEnumerator routine) StartCoroutine(behaviour, routine, null);
			} catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
			return true;
		}

		static void Report(Exception e)
		{
			exceptions.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, root = routine, methodName = methodName };
			coroutine.stack.Push(routine);
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(Func<Coroutine, bool> which)
		{
			foreach (Coroutine coroutine in coroutines.Where(which).ToList()) {
				coroutine.done = true;
				coroutines.Remove(coroutine);
			}
		}

		internal static void StopCoroutinesBelow(Transform root)
		{
			StopCoroutines(c => c.owner.transform == root || IsBelow(c.owner.transform, root));
		}

		static bool IsBelow(Transform t, Transform root)
		{
			return t.parent != null && (t.parent == root || IsBelow(t.parent, root));
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToList()) {
				if (coroutine.done || coroutine.steppedFrame == frameCount || (coroutine.waitingFor is WaitForEndOfFrame) != endOfFrame) continue;
				if (coroutine.owner.destroyed) {
					StopCoroutines(c => c == coroutine);
				} else if (Ready(coroutine)) {
					Step(coroutine);
				}
			}
		}

		static bool Ready(Coroutine coroutine)
		{
			switch (coroutine.waitingFor) {
			case Coroutine other: return other.done;
			case WWW www: return www.isDone;
			case WaitForSeconds wait: return time >= coroutine.resumeAt;
			default: return true;
			}
		}

		// Runs a coroutine to its next yield; a yielded IEnumerator runs nested, as the engine does.
		static void Step(Coroutine coroutine)
		{
			coroutine.steppedFrame = frameCount;
			while (coroutine.stack.Count > 0) {
				IEnumerator top = coroutine.stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					Report(e);
					StopCoroutines(c => c == coroutine);
					return;
				}
				if (!more) {
					coroutine.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested) {
					coroutine.stack.Push(nested);
					continue;
				}
				coroutine.waitingFor = top.Current;
				if (top.Current is WaitForSeconds wait) coroutine.resumeAt = time + wait.seconds;
				return;
			}
			StopCoroutines(c => c == coroutine);
		}
	}
}
