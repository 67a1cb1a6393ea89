// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
// Plain objects in memory; the frames, lifecycle calls and coroutines are run by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Each GameObject adds itself to Host.objects and keeps its components in a list, its
	/// Transform first; SetActive, AddComponent and Destroy call into Host to wake behaviours or
	/// stop coroutines.
	/// </summary>
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Destruction happens at once here; Unity waits until the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null && !obj.destroyed) obj.OnDestroyed();
		}

		internal virtual void OnDestroyed()
		{
			destroyed = true;
		}

		/// <summary>
		/// Does nothing here; in Unity it keeps the object across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj)
		{
		}

		/// <summary>
		/// Only this conversion treats a destroyed object as null; unlike Unity, == is not
		/// overloaded, so a destroyed object does not compare equal to null.
		/// </summary>
		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.destroyed;
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool active = true;

		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Host.Wake(this);
			else Host.StopCoroutinesBelow(transform);
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			if (Host.started && activeInHierarchy) Host.Awake(component as MonoBehaviour);
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
				received |= Host.Call(behaviour, methodName, value);
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			Host.objects.Remove(this);
			foreach (Transform child in transform) Destroy(child.gameObject);
			foreach (Component component in components.ToArray()) Destroy(component);
			transform.SetParent(null);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null)
		{
			gameObject.SendMessage(methodName, value);
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Camera : Behaviour
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			object[] args = value == null ? new object[0] : new object[] { value };
			IEnumerator routine = (IEnumerator)Host.Find(GetType(), methodName, args.Length).Invoke(this, args);
			return Host.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(c => c == routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(c => c.root == routine);
		}

		public void StopCoroutine(string methodName)
		{
			Host.StopCoroutines(c => c.owner == this && c.methodName == methodName);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(c => c.owner == this);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			StopAllCoroutines();
			if (awoken) Host.Call(this, "OnDestroy", null);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 localEulerAngles { get; set; }

		public Transform parent { get { return parentTransform; } set { SetParent(value); } }

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		// A path "a/b" walks down the children, as in the engine.
		public Transform Find(string path)
		{
			Transform found = this;
			foreach (string part in path.Split('/')) {
				found = found == null ? null : found.children.Find(c => c.name == part);
			}
			return found;
		}

		/// <summary>
		/// Adds the parents' positions only; Unity also applies their rotation and scale.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public void Rotate(Vector3 eulers)
		{
			localEulerAngles += eulers;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}
}
