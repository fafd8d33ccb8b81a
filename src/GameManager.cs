using UnityEngine;
using System.Collections;

/// <summary>
/// The game's start and its shared run state. Start begins endless mode through
/// StageManager.InitStage, or stage mode through StageModeManager.CoInitStageModeField.
/// </summary>
public class GameManager : MonoBehaviour {

	public static GameManager _instance;

	// True until the first run of this play session has started.
	public static bool _isFirstStart = true;

	public StageManager _stageManager;
	public StageModeManager _stageModeManager;
	public HeightManager _heightManager;
	public Transform _cameraTr;
	public GameObject _shutterObj;

	public bool _isStageMode;

	[HideInInspector]
	public int _score;
	[HideInInspector]
	public int _highScore;
	[HideInInspector]
	public int _life;
	[HideInInspector]
	public bool _isCanPutting;
	[HideInInspector]
	public bool _isSpecialScore;
	[HideInInspector]
	public bool _isAdLifeUse;
	[HideInInspector]
	public bool _isPlaying;
	[HideInInspector]
	public bool _isIgnoreDie;
	[HideInInspector]
	public bool _isBallFlying;

	void Awake () {
		_instance = this;
		_highScore = PlayerPrefs.GetInt ("HIGH_SCORE", 0);
	}

	void Start () {
		if (_isStageMode) {
			StartCoroutine (_stageModeManager.CoInitStageModeField ());
		} else {
			_stageManager.InitStage ();
			_isFirstStart = false;
		}
	}

	/// <summary>
	/// Puts the ball back on the hole's start behind the shutter, then lets the next miss count.
	/// </summary>
	public IEnumerator CoRetry () {
		yield return new WaitForSeconds (0.2f);
		_stageManager.Retry ();
		_isIgnoreDie = false;
	}

	public IEnumerator CoCameraShake () {
		Vector3 _originPos = _cameraTr.position;
		for (int i = 0; i < 10; i++) {
			_cameraTr.position = _originPos + new Vector3 (i % 2 == 0 ? 0.1f : -0.1f, 0f, 0f);
			yield return null;
		}
		_cameraTr.position = _originPos;
	}

	public IEnumerator CoShutter () {
		_shutterObj.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		_shutterObj.SetActive (false);
	}

	public void GetCoin (int _coin) {
		PlayerPrefs.SetInt ("COIN", PlayerPrefs.GetInt ("COIN", 0) + _coin);
	}
}
