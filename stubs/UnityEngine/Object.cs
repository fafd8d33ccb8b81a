// Stand-in for the Unity engine: objects, components and the transform hierarchy (position, no
// rotation or scale). Only what the game's scripts call.
using System;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class GameObject : Object {
		public readonly Transform transform;
		bool _isActive = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
		}

		public bool activeSelf { get { return _isActive; } }

		public void SetActive (bool value) {
			_isActive = value;
		}

		/// <summary>Adds the component and calls its Awake at once, as Unity does.</summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			component.name = name;
			PlayerLoop.Add (component);
			Message (component, "Awake");
			return component;
		}

		internal static void Message (object target, string method) {
			MethodInfo info = target.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (info != null) {
				info.Invoke (target, null);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>Runs the routine to its first yield now; the player loop resumes it.</summary>
		public void StartCoroutine (System.Collections.IEnumerator routine) {
			PlayerLoop.Step (routine);
		}
	}

	/// <summary>position is the parent's position plus localPosition; setting parent keeps the world position.</summary>
	public class Transform : Component {
		Transform _parent;
		public Vector3 localPosition;

		public Transform parent {
			get { return _parent; }
			set {
				Vector3 world = position;
				_parent = value;
				position = world;
			}
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
