using UnityEngine;
using System.Reflection;
using Xunit;

// The game's singletons and the stand-in's player loop are static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts with no scene, no saved data, a new play session and a fixed seed, and plays
/// through the example's scene with the program's events.
/// </summary>
public abstract class GameTest {

	protected GameTest () {
		PlayerLoop.Clear ();
		PlayerPrefs.DeleteAll ();
		GameManager._isFirstStart = true;
		Random.InitState (1);
	}

	protected static void Play (params string[] _events) {
		foreach (string _event in _events) {
			Program.Handle (_event);
		}
	}

	protected static GameManager Game { get { return GameManager._instance; } }
	protected static StageManager Stage { get { return GameManager._instance._stageManager; } }
	protected static StageModeManager StageMode { get { return StageModeManager._instance; } }

	protected static bool Shown (E.UITYPE _type) {
		return Stage._uiManager._uiObjs [(int)_type].activeSelf;
	}

	protected static bool Shown (E.POPUP_TYPE _type) {
		return Stage._uiManager._popupObjs [(int)_type].activeSelf;
	}

	protected static Vector3 BallPos { get { return Stage._ballManager.transform.position; } }

	protected static T Private<T> (object _obj, string _name) {
		return (T)_obj.GetType ().GetField (_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue (_obj);
	}

	protected static void AssertNear (float _expected, float _actual) {
		Assert.InRange (_actual, _expected - 0.06f, _expected + 0.06f);
	}

	protected static int Level (int _layout) {
		return int.Parse (GLManager.fieldDataTableList [_layout] ["field_level"].ToString ());
	}
}
