// Stand-in for the Unity engine: the player loop. This is the host's own part, not Unity API: Frame
// runs one frame of 1/60 s (Start once for each enabled component before its first frame, then the
// coroutines that are due), Clear ends the scene (OnDestroy on each component) for a new one.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public static class PlayerLoop {
		static readonly List<Behaviour> _unstarted = new List<Behaviour> ();
		static readonly List<Component> _components = new List<Component> ();
		static readonly List<KeyValuePair<IEnumerator, double>> _routines = new List<KeyValuePair<IEnumerator, double>> ();
		static double _time;

		internal static void Add (Component component) {
			_components.Add (component);
			if (component is Behaviour) {
				_unstarted.Add ((Behaviour)component);
			}
		}

		/// <summary>Runs the routine until it yields: null waits a frame, WaitForSeconds that much game time.</summary>
		internal static void Step (IEnumerator routine) {
			if (!routine.MoveNext ()) {
				return;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			_routines.Add (new KeyValuePair<IEnumerator, double> (routine, _time + (wait != null ? wait.seconds : 1e-9)));
		}

		/// <summary>Runs one frame; returns whether a coroutine is still waiting.</summary>
		public static bool Frame () {
			_time += Time.deltaTime;
			foreach (Behaviour behaviour in _unstarted.ToArray ()) {
				if (behaviour.enabled && behaviour.gameObject.activeSelf) {
					_unstarted.Remove (behaviour);
					GameObject.Message (behaviour, "Start");
				}
			}
			foreach (KeyValuePair<IEnumerator, double> routine in _routines.ToArray ()) {
				if (_time + 1e-6 >= routine.Value) {
					_routines.Remove (routine);
					Step (routine.Key);
				}
			}
			return _routines.Count > 0;
		}

		public static void Clear () {
			foreach (Component component in _components) {
				GameObject.Message (component, "OnDestroy");
			}
			_components.Clear ();
			_unstarted.Clear ();
			_routines.Clear ();
		}
	}
}
