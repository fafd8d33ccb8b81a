/*
 * Drives the game from text input. Main reads each nonblank line from standard input, echoes it,
 * passes it to Handle and then prints State's one-line summary. Handle first checks that a scene
 * exists and that the event suits the current mode. It then performs the event by calling the
 * game's managers directly, and steps PlayerLoop.Frame until that returns false or MAX_FRAMES
 * frames have run. State reads GameManager._instance and the other managers' _instance fields,
 * using OnField and Shown to list the layouts on the field and the active objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The host: reads one event a line from standard input, delivers it to the game as the player's
/// tap or the ball's landing, runs frames until the game settles, and prints the game's state.
/// </summary>
public static class Program {

	// The game settles within a few seconds of game time.
	const int MAX_FRAMES = 8 * 60;

	/// <summary>
	/// The loop ends only when ReadLine returns null, at the end of input.
	/// </summary>
	public static void Main () {
		string _line;
		while ((_line = Console.ReadLine ()) != null) {
			// Blank lines are skipped with no echo and no state line.
			if (_line.Trim ().Length == 0) {
				continue;
			}
			// Echoing the trimmed event with "> " pairs each event in the output with the state
			// line that follows it.
			Console.WriteLine ("> " + _line.Trim ());
			Handle (_line);
			Console.WriteLine (State ());
		}
	}

	/// <summary>
	/// Delivers one event and runs the frames that follow it.
	/// </summary>
	public static void Handle (string _line) {
		// The split is on single spaces, so "select" expects the stage number as its second word,
		// and "pref" expects a key and a value as its second and third words.
		string[] _words = _line.Trim ().Split (' ');
		GameManager _gameManager = GameManager._instance;
		// Before any scene exists, only the scene-building events and pref are accepted; pref
		// needs no scene because it only writes PlayerPrefs.
		if (_gameManager == null && !(_words [0] is "endless" or "stage" or "select" or "pref")) {
			Console.WriteLine ("no scene: start with endless, stage or select");
			return;
		}
		// miss and giveup are ignored outside stage mode, and jump is ignored in stage mode. For
		// example, "miss" in endless mode gives true here and is ignored.
		if (_gameManager != null && (_words [0] is "miss" or "giveup" ? !_gameManager._isStageMode : _words [0] == "jump" && _gameManager._isStageMode)) {
			Console.WriteLine ("ignored: " + _words [0] + " is for the other mode");
			return;
		}
		switch (_words [0]) {
		case "endless":
			Scene.Load (false);
			break;
		case "stage":
			Scene.Load (true);
			break;
		case "select":
			// The stage select screen comes before any run starts; the player closes an open popup
			// before tapping the next stage.
			if (StageSelectManager._instance == null) {
				// GameManager is disabled right after the build, and State treats a disabled
				// GameManager as the stage select screen.
				Scene.Load (true);
				GameManager._instance.enabled = false;
			}
			foreach (GameObject _popupObj in StageUIManager._instance._popupObjs) {
				_popupObj.SetActive (false);
			}
			// int.Parse throws a FormatException if the stage word is not an integer.
			StageSelectManager._instance.StageSelect (int.Parse (_words [1]));
			break;
		case "in":
		case "miss":
			// A landing follows a shot, and the player can only shoot while putting is on.
			if (!_gameManager._isCanPutting) {
				Console.WriteLine ("ignored: no shot in play");
				return;
			}
			// Clearing the flag first means a second landing sent in a row is ignored until the
			// game allows putting again.
			_gameManager._isCanPutting = false;
			if (_words [0] == "miss") {
				// The game-over check runs as a coroutine on the GameManager, with 0f passed as
				// its argument.
				_gameManager.StartCoroutine (StageModeManager._instance.CoGameOverCheck (0f));
				break;
			}
			// In endless mode a landing adds one to the score, so 3 becomes 4, and the score text
			// is refreshed before StageManager moves on to the next field.
			if (_gameManager._isStageMode) {
				StageModeManager._instance.NextField ();
			} else {
				_gameManager._score++;
				_gameManager._stageManager._uiManager.SetScoreText ();
				_gameManager._stageManager.NextField ();
			}
			break;
		case "retry":
			_gameManager._stageManager.Retry ();
			break;
		case "practice":
			_gameManager._stageManager.StartCoroutine (_gameManager._stageManager.CoInitPracticeMode ());
			break;
		case "jump":
			_gameManager._stageManager.SetJumpStage ();
			break;
		case "giveup":
			// The AD_GOD popup, index 0 of E.POPUP_TYPE, is hidden before the run is finished with
			// CoFinish (false).
			_gameManager._stageManager._uiManager._popupObjs [(int)E.POPUP_TYPE.AD_GOD].SetActive (false);
			StageModeManager._instance.StartCoroutine (StageModeManager._instance.CoFinish (false));
			break;
		case "result":
			// In stage mode the stage info is saved before the result view is built.
			if (_gameManager._isStageMode) {
				StageModeManager._instance.SaveStageInfo ();
				_gameManager._stageManager.InitStageForStageModeResultView ();
			} else {
				_gameManager._stageManager.InitStageForResultView ();
			}
			break;
		case "pref":
			int _number;
			// A value that parses as an integer is stored as an int, any other value as a string.
			// For example, "pref BALL 5" sets the int that DataIOUtil.GetBall reads, and "pref
			// STAGE_CLEAR_0 TRUE" sets a string.
			if (int.TryParse (_words [2], out _number)) {
				PlayerPrefs.SetInt (_words [1], _number);
			} else {
				PlayerPrefs.SetString (_words [1], _words [2]);
			}
			break;
		default:
			Console.WriteLine ("unknown event: " + _words [0]);
			return;
		}
		// Ignored and unknown events return before this loop and run no frames; any other event
		// runs up to 8 × 60 = 480 frames.
		for (int i = 0; i < MAX_FRAMES && PlayerLoop.Frame (); i++) {
		}
	}

	/// <summary>
	/// One line: mode, stage, hole in play, the layouts on the field with their x, wind, score,
	/// balls left, and what is shown.
	/// </summary>
	public static string State () {
		GameManager _gameManager = GameManager._instance;
		if (_gameManager == null) {
			return "no scene";
		}
		StageManager _stageManager = _gameManager._stageManager;
		StageModeManager _stageModeManager = StageModeManager._instance;
		StageSelectManager _stageSelectManager = StageSelectManager._instance;
		List<string> _parts = new List<string> ();
		// A disabled GameManager means the select screen: State reports its shown popups, the
		// mission objects and each nonempty text.
		if (!_gameManager.enabled) {
			_parts.Add ("stage select");
			_parts.Add ("shown [" + Shown (StageUIManager._instance._popupObjs, new[] { _stageSelectManager._missionCompleteObj, _stageSelectManager._missionFailObj }) + "]");
			foreach (UnityEngine.UI.Text _text in new[] { _stageSelectManager._stageNumText, _stageSelectManager._missionText, _stageSelectManager._needBallText, _stageSelectManager._stageNumInNeedBallPopupText, _stageSelectManager._needBallInNeedBallPopupText }) {
				if (_text.text.Length > 0) {
					_parts.Add (_text.text);
				}
			}
			return string.Join (" | ", _parts);
		}
		if (_gameManager._isStageMode) {
			_parts.Add ("stage mode, stage " + _stageSelectManager._readyStage);
			// The guard covers a null field list and a hole index past the end; the hole number is
			// shown 1-based, so _curField 0 of 3 reads "hole 1 of 3".
			if (_stageModeManager._fields != null && _stageModeManager._curField < _stageModeManager._fields.Length) {
				_parts.Add (string.Format ("hole {0} of {1}: layout {2}, hole at {3}", _stageModeManager._curField + 1, _stageModeManager._fields.Length, _stageModeManager._fields [_stageModeManager._curField], _stageModeManager.GetHolePos ()));
			}
			_parts.Add ("balls " + _stageModeManager._curBall);
		} else {
			_parts.Add ("endless, stage " + _stageManager._curStage);
			_parts.Add (string.Format ("layout {0}, hole at {1}", _stageManager._curFieldIndex, _stageManager.GetHolePos ()));
		}
		// Each layout on the field is shown as its number and its x rounded to one decimal, such
		// as "2@-3.5".
		IEnumerable<string> _field = OnField ().Select (g => string.Format ("{0}@{1:F1}", g._groundNum, g.transform.position.x));
		_parts.Add (string.Format ("field x {0:F1} [{1}]", _stageManager._fieldObj.transform.position.x, string.Join (" ", _field)));
		// Wind shows its direction and force, with " (on)" added while the wind collider is
		// enabled; otherwise the field reads "calm".
		_parts.Add (_stageManager._isWindy ? string.Format ("wind {0} {1}{2}", _stageManager._windDirectionType, _stageManager._windForce, _stageManager._windCollider.enabled ? " (on)" : "") : "calm");
		_parts.Add ("score " + _gameManager._score);
		_parts.Add ("ball at " + _stageManager._ballManager.transform.position);
		if (_stageManager._isPracticeMode) {
			_parts.Add ("practice");
		}
		if (_gameManager._isCanPutting) {
			_parts.Add ("ready to putt");
		}
		_parts.Add ("shown [" + Shown (_stageManager._uiManager._uiObjs, _stageManager._uiManager._popupObjs, new[] { _stageManager._windTutorialManager._tutorialObj }) + "]");
		if (_gameManager._isStageMode) {
			// The result title is added only while the result view is active, and the reward only
			// when its text is nonempty.
			if (_stageManager._uiManager._resultViewObj.activeSelf) {
				_parts.Add ("result " + _stageManager._uiManager._resultTitleText.text);
			}
			if (_stageModeManager._rewardValue.Length > 0) {
				_parts.Add ("reward " + _stageModeManager._rewardValue);
			}
			_parts.Add ("medals " + DataIOUtil.GetMedal ());
		}
		return string.Join (" | ", _parts);
	}

	/// <summary>
	/// The active layouts on the field, left to right.
	/// </summary>
	public static GroundInfo[] OnField () {
		// A layout counts as on the field only when it is active and its direct parent is the
		// field object, so layouts left in the hidden holder are excluded. The rest are sorted by
		// world x.
		StageManager _stageManager = GameManager._instance._stageManager;
		return _stageManager._groundInfos.Where (g => g.gameObject.activeSelf && g.transform.parent == _stageManager._fieldObj.transform)
			.OrderBy (g => g.transform.position.x).ToArray ();
	}

	/// <summary>
	/// Collects the names of active objects across all groups, in the order given, joined by
	/// spaces; the result is an empty string when none are active.
	/// </summary>
	static string Shown (params GameObject[][] _groups) {
		List<string> _names = new List<string> ();
		foreach (GameObject[] _group in _groups) {
			foreach (GameObject _obj in _group) {
				if (_obj.activeSelf) {
					_names.Add (_obj.name);
				}
			}
		}
		return string.Join (" ", _names);
	}
}
