// Stand-in for the Unity engine: the log, saved values (kept in memory), resources read from the
// Resources folder beside the assembly, WaitForSeconds and HideInInspector.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class PlayerPrefs {
		static readonly Dictionary<string, object> _values = new Dictionary<string, object> ();

		public static int GetInt (string key, int defaultValue = 0) {
			object value;
			return _values.TryGetValue (key, out value) && value is int ? (int)value : defaultValue;
		}

		public static string GetString (string key, string defaultValue = "") {
			object value;
			return _values.TryGetValue (key, out value) && value is string ? (string)value : defaultValue;
		}

		public static void SetInt (string key, int value) { _values [key] = value; }
		public static void SetString (string key, string value) { _values [key] = value; }
		public static void DeleteAll () { _values.Clear (); }

		/// <summary>The values live in memory only, so there is no disk to write them to.</summary>
		public static void Save () { }
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		/// <summary>Reads Resources/path.csv beside the assembly; null when there is none.</summary>
		public static T Load<T> (string path) where T : TextAsset, new() {
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".csv");
			return File.Exists (file) ? new T { name = path, text = File.ReadAllText (file) } : null;
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
