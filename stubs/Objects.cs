// Stand-in for the game engine's objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): not the engine, a plain replacement. A transform hierarchy keeps the
// world pose when a parent changes; scale is kept but not applied to children.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// A deep copy of a GameObject with its children and components, placed at the pose given.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Only a GameObject can be copied here, and the copy keeps the source's name, while
			// Unity also copies from a component and adds "(Clone)" to the name.
			GameObject copy = Copy(original as GameObject, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy as T;
		}

		static GameObject Copy(GameObject source, Transform parent)
		{
			GameObject copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
			copy.SetActive(source.activeSelf);
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			// MemberwiseClone is shallow, so fields that point into the source's hierarchy still
			// point there in the copy, whereas Unity points them at the matching copies.
			foreach (Component component in source.components.Where(c => !(c is Transform)))
				copy.Attach(component.Clone());
			foreach (Transform child in source.transform.children)
				Copy(child.gameObject, copy.transform);
			return copy;
		}

		public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, t);

		public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		public static T[] FindObjectsOfType<T>() where T : Object => Engine.ActiveComponents().OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed, kept;

		public int layer;
		public string tag = "Untagged";

		/// <summary>
		/// A new root object; naming typeof(RectTransform) gives it the transform of a UI object.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.roots.Add(transform);
		}

		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Only the flag changes; Unity also sends OnEnable or OnDisable.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			return component;
		}

		internal void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.behaviours.Add(behaviour);
				Engine.Send(behaviour, "Awake");
			}
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// The active object at a path of names from a root, such as "Map/StartingPos".
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			// The first name is looked up among roots only, so a name with no slash never finds a
			// child, unlike Unity, which searches every depth.
			foreach (Transform root in Engine.roots.Where(r => r.name == path[0] && r.gameObject.activeSelf))
			{
				Transform found = root;
				for (int i = 1; found != null && i < path.Length; i++)
					found = found.children.Find(c => c.name == path[i] && c.gameObject.activeSelf);
				if (found != null)
					return found.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public bool CompareTag(string tag) => gameObject.tag == tag;

		internal Component Clone()
		{
			Component copy = (Component)MemberwiseClone();
			if (copy is MonoBehaviour behaviour)
				behaviour.started = false;
			return copy;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world pose and puts the child last; null makes a root.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				if (value == parentTransform)
					return;
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform == null)
					Engine.roots.Remove(this);
				else
					parentTransform.children.Remove(this);
				parentTransform = value;
				if (value == null)
					Engine.roots.Add(this);
				else
					value.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 localEulerAngles => localRotation.eulerAngles;

		public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public int childCount => children.Count;

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// The descendant at a relative path of names, inactive ones included; null when missing.
		/// </summary>
		public Transform FindChild(string name)
		{
			Transform found = this;
			foreach (string part in name.Split('/'))
				if ((found = found.children.Find(c => c.name == part)) == null)
					return null;
			return found;
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion turn = Quaternion.AngleAxis(angle, axis);
			rotation = relativeTo == Space.World ? turn * rotation : rotation * turn;
		}
	}

	public class RectTransform : Transform
	{
	}
}
