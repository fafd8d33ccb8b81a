/*
 * Runs one stage-mode round. A coroutine loads the stage's field indices, wind codes and ball
 * count, lays the chosen ground pieces side by side 20 units apart, and places the ball and player
 * at the first field's start. After each hole, NextField slides the field container 20 units left
 * to the next piece and resets the ball, trajectory points and wind. A miss goes through
 * CoGameOverCheck, which spends a ball and then either retries or ends the round. CoFinish handles
 * both endings, and SaveStageInfo records the outcome in PlayerPrefs, while _curField indexes
 * _fields, _winds and _goalInfos throughout.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StageModeManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before this component wakes and after
	/// it is destroyed.
	/// </summary>
	public static StageModeManager _instance;

	public StageManager _stageManager;
	public BallManager _ballManager;
	public PlayerManager _playerManager;
	public UIManager _uiManager;
	public Snapshot _snapshot;

	public GameObject _playerObj;

	public GoalInfo[] _goalInfos;
	public RectTransform _goalBarRectTr;

	public GameObject _costumeRewardObj;
	public GameObject _coinRewardObj;
	public Text _rewardTitleText;
	public Text _coinRewardText;
	public Image _costumeRewardImage;

	[HideInInspector]
	public int _curField;
	[HideInInspector]
	public int _curBall;

	[HideInInspector]
	public int[] _fields;
	[HideInInspector]
	public int _adGodBallValue = 5;
	/// <summary>
	/// Wind code per field, after the +1 shift in CoInitStageModeField. SetWind reads 0 as calm, 1
	/// to 3 as rightward wind and 4 to 6 as leftward wind of rising strength.
	/// </summary>
	int[] _winds;

	Vector3 _tempPos = Vector3.zero;
	[HideInInspector]
	public Vector3 _startPos = Vector3.zero;

	/// <summary>
	/// Target x of the field container. It drops by 20 at each transition, matching the 20-unit
	/// spacing the fields are laid out with.
	/// </summary>
	float _startX;
	float _endX;

	Color _visibleColor = new Color (1f,1f,1f,1f);
	Color _invisibleColor = new Color (1f,1f,1f,0f);

	/// <summary>
	/// Gravity scale given back to the ball each time it is reset for a new field.
	/// </summary>
	float _gravityScale = 0.99f;

	[HideInInspector]
	public string _rewardValue = string.Empty;
	[HideInInspector]
	public bool _isSuccess;
	/// <summary>
	/// Lets the AD_GOD popup open at most once per round. The first failed finish opens it instead
	/// of ending the round, and having opened it bars the medal in GetMedalCheck.
	/// </summary>
	bool _isAdGodAppear = false;

	void Awake () {
		_instance = this;
	}
	
	/// <summary>
	/// Reads the stage data and sets up the first field. Putting is enabled only after the 2-second
	/// start animation.
	/// </summary>
	public IEnumerator CoInitStageModeField () {
		_fields = DataIOUtil.GetCurFields ();
		_winds = DataIOUtil.GetCurStageWinds ();
		_curBall = DataIOUtil.GetCurStageBall ();

		InitGoal ();

		// Shifts each stored wind code up by one. A stored 0 therefore reaches SetWind as case 1
		// (weak, rightward), and a stored -1 reaches it as case 0 (calm).
		for (int i = 0; i < _winds.Length; i++) {
			_winds [i]++;
		}

		// Each selected ground piece goes under the field container at local x = i*20; the third
		// field, for example, sits at x 40. Sliding the container 20 units left then brings the
		// next piece into place.
		for (int i = 0; i < _fields.Length; i++) {
			_stageManager._groundInfos [_fields [i]].transform.parent = _stageManager._fieldObj.transform;
			_stageManager._groundInfos [_fields [i]].transform.localPosition = new Vector3 (i*20, 0f, 0f);
			_stageManager._groundInfos [_fields [i]].gameObject.SetActive (true);
		}

		// The waterfall sound follows the field_waterfall column of the field table and is on only
		// when that column reads "1".
		if (GLManager.fieldDataTableList [_fields [0]] ["field_waterfall"].ToString ().Equals("1")) {
			SoundManager._instance.SetWaterfallSound (true);
		} else {
			SoundManager._instance.SetWaterfallSound (false);
		}

		// The ball's parent goes to the start point and the player 1 unit further in z. _startPos
		// keeps the start point's own z but sits 0.5 higher in y: a start at (2,1,0) puts the
		// player at (2,1,1) and _startPos at (2,1.5,0).
		_tempPos = _stageManager._groundInfos [_fields [0]]._startPos.position;
		_ballManager.transform.parent.position = _tempPos;
		_tempPos.z += 1f;
		_playerObj.transform.position = _tempPos;
		_tempPos.z -= 1f;
		_tempPos.y += 0.5f;
		_startPos = _tempPos;
		TrajectoryManager._instance.SetPointGroup ();

		SetWind (_winds [0]);

		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.START);

		yield return new WaitForSeconds (2f);

		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.IDLE);
		GameManager._instance._isCanPutting = true; 
		GameManager._isFirstStart = false;
	}

	public void NextField () {
		// Wind is switched off at once, before the delayed transition; SetWind sets _isWindy again
		// for the next field.
		_stageManager._windCollider.enabled = false;
		_stageManager._isWindy = false;

		StartCoroutine (CoNextField ());
	}

	IEnumerator CoNextField () {
		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.WIN);

		// A perfect shot waits a fixed 2.5 seconds; any other shot waits the stage manager's
		// _nextStageDelay.
		if (_stageManager._isPerfect) {
			yield return new WaitForSeconds (2.5f);
		} else {
			yield return new WaitForSeconds (_stageManager._nextStageDelay);
		}

		// SetGoal runs after the increment, so it ends the marker at _curField-1. Once the last
		// field is cleared, _curField equals _fields.Length, SetGoal starts no new marker and the
		// round finishes as a success.
		_curField++;
		SetGoal ();

		if (_curField == _fields.Length) {
			StartCoroutine (CoFinish (true));
			yield break;
		}


		// Hides both trajectory point groups, turns them white and moves them to the origin. The
		// loop uses the length of _pointGroup1 for both groups.
		for (int i = 0; i < TrajectoryManager._instance._pointGroup1.Length; i++) {
			TrajectoryManager._instance._pointGroup1 [i]._pointSprite.color = Color.white;
			TrajectoryManager._instance._pointGroup1 [i].gameObject.SetActive (false);
			TrajectoryManager._instance._pointGroup1 [i].gameObject.transform.position = Vector3.zero;
			TrajectoryManager._instance._pointGroup2 [i]._pointSprite.color = Color.white;
			TrajectoryManager._instance._pointGroup2 [i].gameObject.SetActive (false);
			TrajectoryManager._instance._pointGroup2 [i].gameObject.transform.position = Vector3.zero;
		}
		
		if (GLManager.fieldDataTableList [_fields [_curField]] ["field_waterfall"].ToString ().Equals("1")) {
			SoundManager._instance.SetWaterfallSound (true);
		} else {
			SoundManager._instance.SetWaterfallSound (false);
		}

		Vector3 _fieldPos = Vector3.zero;
		// _endX steps 0, -20, -40 and so on, one field width per transition.
		_endX = _startX - 20f;
		_startX = _endX;

		_stageManager._cameraMovementManager._isCameraMove = false;
		
		_stageManager._playerMaterial.color = _invisibleColor;

		_stageManager.StartCoroutine ( _stageManager.CoCloudMove() );

		// Eases the container toward _endX by Lerp with factor 3.5*deltaTime each frame and stops
		// once it is within 0.05 units. _fieldPos starts at zero, so the first check measures from
		// x 0.
		while (Mathf.Abs(_endX - _fieldPos.x)  > 0.05f) {
			_fieldPos = _stageManager._fieldObj.transform.position;
			_fieldPos.x = Mathf.Lerp (_fieldPos.x, _endX, 3.5f * Time.deltaTime);
			_stageManager._fieldObj.transform.position = _fieldPos;
			yield return null;
		}

		// Uses the same offsets as at start-up: the player is placed 1 unit forward in z after a
		// 0.1-second wait, and the ball goes 0.5 above the start point at its original z.
		_startPos = _stageManager._groundInfos [_fields [_curField]]._startPos.position;
		_startPos.z += 1f;
		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.IDLE);
		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.MOVE);
		yield return new WaitForSeconds (0.1f);
		_playerObj.transform.position = _startPos;
		_stageManager.SetPlayerVisible (true);
		_startPos.z -= 1f;
		_startPos.y += 0.5f;
		_ballManager.transform.position = _startPos;

		// Clears the ball's motion and restores its look, gravity and collider before the next
		// shot is allowed.
		_ballManager._ballSpriteRenderer.color = Color.white;
		_ballManager._ballRigidbody.velocity = Vector2.zero;
		_ballManager._ballRigidbody.angularVelocity = 0f;
		_ballManager._ballRigidbody.gravityScale = _gravityScale;
		_ballManager._ballCollider.enabled = true;

		SetWind (_winds [_curField]);

		TrajectoryManager._instance.SetPointGroup ();

		GameManager._instance._isCanPutting = true;

		yield return new WaitForSeconds (1f);
		_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.IDLE);
	}

	public IEnumerator CoGameOverCheck (float _delay) {
		// Waits one frame, then returns if _isIgnoreDie is already set. Setting the flag below
		// makes any further call for the same miss do nothing.
		yield return null;
		if (GameManager._instance._isIgnoreDie) {
			yield break;
		}

		GameManager._instance._isIgnoreDie = true;
		GameManager._instance._heightManager.CheckStop ();

		if (_ballManager._ballParticle != null) {
			_ballManager._ballParticle.emissionRate = 0f;
		}
		GameManager._instance._isBallFlying = false;

		ConditionCostumeManager._instance.CheckCostumeCondition (E.COSTUME_UNLOCK_CONDITION_TYPE.INGAME_HOLEINONE, 0);
		ConditionCostumeManager._instance.CheckCostumeCondition (E.COSTUME_UNLOCK_CONDITION_TYPE.INGAME_NO_FAIL_COMBO, 0);

		// With 3 balls, a miss leaves 2 and retries; with 1 ball, it leaves 0 and goes to the
		// failed finish.
		_curBall--;

		_uiManager.SetBallCountUI ();

		if (_curBall > 0) {
			SoundManager._instance.PlaySFX (E.SFXTYPE.FAIL);
			yield return new WaitForSeconds (0.3f);
			GameManager._instance.StartCoroutine ( GameManager._instance.CoCameraShake() );
			yield return new WaitForSeconds (0.2f);
			GameManager._instance.StartCoroutine ( GameManager._instance.CoRetry() );
			GameManager._instance.StartCoroutine ( GameManager._instance.CoShutter() );
		}
		else {
			SoundManager._instance.PlaySFX (E.SFXTYPE.FAIL);
			yield return new WaitForSeconds (0.3f);
			GameManager._instance.StartCoroutine ( GameManager._instance.CoCameraShake() );
			_playerManager.PlayAnim (E.PLAYER_ANIMATION_TYPE.LOSE);
			_uiManager.SetActive(E.UITYPE.MISSED, true);

			SoundManager._instance.PlaySFX (E.SFXTYPE.GAMEOVER);
			yield return new WaitForSeconds (1f);
			_uiManager.SetActive(E.UITYPE.MISSED, false);
			StartCoroutine (CoFinish (false));
		}
	}

	/// <summary>
	/// The parameter shadows the field of the same name, so the field is written through this.
	/// </summary>
	public IEnumerator CoFinish (bool _isSuccess) {
		if (_isSuccess == false) {
			// The first failure in a round only opens the AD_GOD popup and stops here. A later
			// failure in the same round saves and shows the result view.
			if (_isAdGodAppear == false) {
				_isAdGodAppear = true;
				_uiManager.OpenPopup(E.POPUP_TYPE.AD_GOD);
				yield break;
			}

			SoundManager._instance.SetWaterfallSound (false);
			this._isSuccess = false;
			SoundManager._instance._gameoverCount++;
			_ballManager._ballCollider.enabled = false;

			GLManager.SaveData ();

			LabelManager._instance._deathCountForRate++;
			LabelManager._instance._deathCountForBuyCostume++;

			_uiManager.SetResultViewForStageMode ();
		}
		else if (_isSuccess == true) {
			SoundManager._instance.SetWaterfallSound (false);
			this._isSuccess = true;
			_stageManager._cameraMovementManager._isCameraMove = false;

			_uiManager.SetActive (E.UITYPE.RENEW_SCORE, true);
			SoundManager._instance.PlaySFX (E.SFXTYPE.TRUMPET);
			yield return new WaitForSeconds (1f);
			_uiManager.SetActive (E.UITYPE.RENEW_SCORE, false);

			// Runs before SetStageClear because the reward check returns early once the stage
			// reads as cleared, so the reward is granted only on the first clear.
			StageModeRewardCheck ();

			GLManager.SaveData ();

			DataIOUtil.SetStageClear ();

			// A medal is considered only when the balls left are at least the stage's star value.
			if (_curBall >= DataIOUtil.GetCurStarValue ()) {
				GetMedalCheck ();
			}
			_uiManager.SetResultViewForStageMode ();

			yield return new WaitForSeconds (1f);

			_snapshot.SetSnapShot ();
		}

		yield return null;
	}

	/// <summary>
	/// Gives no medal if the stage is already marked perfect or the AD_GOD popup was used.
	/// Otherwise it adds one medal and marks the stage perfect, so each stage yields at most one
	/// medal.
	/// </summary>
	void GetMedalCheck () {
		if (DataIOUtil.GetCurStageClearPerfectValue ().Equals ("TRUE") || _isAdGodAppear == true) {
			return;
		}
		int _medal = DataIOUtil.GetMedal ();
		_medal++;
		DataIOUtil.SetStageModeData (E.STAGEMODE_SAVE_DATA_TYPE.MEDAL, _medal);
		DataIOUtil.SetStageClearPerfect ();
	}

	/// <summary>
	/// Grants the stage's reward only on its first clear. Type -1 means no reward, 0 means coins
	/// and 1 means a costume; any other type opens the popup without filling it.
	/// </summary>
	void StageModeRewardCheck () {
		if (DataIOUtil.GetCurStageClearValue ().Equals ("TRUE")) {
			return;
		}

		int _rewardType = DataIOUtil.GetCurRewardType ();

		if (_rewardType == -1) {
			return;
		}

		switch (_rewardType) {
		case 0:
			_rewardTitleText.text = "Coins!";
			_coinRewardObj.SetActive (true);
			_coinRewardText.text = DataIOUtil.GetCurRewardValue().ToString ();
			GameManager._instance.GetCoin (DataIOUtil.GetCurRewardValue());
			_rewardValue = DataIOUtil.GetCurRewardValue().ToString ();
			break;
		case 1:
			_costumeRewardObj.SetActive (true);
			int _costumeType = DataIOUtil.GetCurRewardValue ();
			_rewardTitleText.text = DataIOUtil.GetCostumeName (_costumeType);
			_costumeRewardImage.sprite = DontDestroyManager.instance._imageContainerManager._costumeTumbSprites [_costumeType];
			StoreManager._instance.RestoreCostume (_costumeType);
			_rewardValue = DataIOUtil.GetCostumeName (_costumeType);
			break;
		}

		_uiManager.OpenPopup (E.POPUP_TYPE.STAGEMODE_REWARD);
	}

	/// <summary>
	/// Shows one goal marker per field and sizes the bar at 80 units per gap between markers; 4
	/// fields, for example, give a width of 240 and a height of 11.
	/// </summary>
	void InitGoal () {
		for (int i = 0; i < _fields.Length; i++) {
			_goalInfos [i].gameObject.SetActive (true);
		}
		_goalBarRectTr.gameObject.SetActive (true);
		_goalBarRectTr.sizeDelta = new Vector2 (80 * (_fields.Length - 1), 11);

		_goalInfos [0]._stageGoalAnimator.Play ("Player_Start", -1, 0f);
	}

	void SetGoal () {
		_goalInfos [_curField - 1]._stageGoalAnimator.Play ("Player_End", -1, 0f);
		_goalInfos [_curField - 1]._stageGoalAnimator.Play ("BG_Start", -1, 0f);
		if (_curField < _fields.Length) {
			_goalInfos [_curField]._stageGoalAnimator.Play ("Player_Start", -1, 0f);
		}
	}

	/// <summary>
	/// Codes 1 to 3 blow right and 4 to 6 blow left with force 50, 75 or 100 and cloud and particle
	/// level 1 to 3. Code 0 is calm, and any other code leaves the wind settings unchanged.
	/// </summary>
	void SetWind (int _windPower) {
		switch (_windPower) {
		case 0:
			_stageManager._isWindy = false;
			_stageManager._windForce = 0f;
			_stageManager._cloudManager.SetCloudSpeed (0, E.WIND_DIRECTION_TYPE.LEFT);
			_stageManager._particleManager.CoSetWind (E.WIND_DIRECTION_TYPE.LEFT, 0);
			break;
		case 1:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.RIGHT;
			_stageManager._windForce = 50;
			_stageManager._cloudManager.SetCloudSpeed (1, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 1);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_WEAK);
			break;
		case 2:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.RIGHT;
			_stageManager._windForce = 75;
			_stageManager._cloudManager.SetCloudSpeed (2, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 2);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_MEDIUM);
			break;
		case 3:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.RIGHT;
			_stageManager._windForce = 100;
			_stageManager._cloudManager.SetCloudSpeed (3, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 3);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_STRONG);
			break;
		case 4:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.LEFT;
			_stageManager._windForce = 50;
			_stageManager._cloudManager.SetCloudSpeed (1, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 1);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_WEAK);
			break;
		case 5:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.LEFT;
			_stageManager._windForce = 75;
			_stageManager._cloudManager.SetCloudSpeed (2, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 2);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_MEDIUM);
			break;
		case 6:
			_stageManager._isWindy = true;
			_stageManager._windDirectionType = E.WIND_DIRECTION_TYPE.LEFT;
			_stageManager._windForce = 100;
			_stageManager._cloudManager.SetCloudSpeed (3, _stageManager._windDirectionType);
			_stageManager._particleManager.CoSetWind (_stageManager._windDirectionType, 3);
			SoundManager._instance.PlaySFX (E.SFXTYPE.WIND_STRONG);
			break;
		}

		// The wind tutorial runs only while the WIND_TUTORIAL preference still reads "FALSE" and
		// the new field is windy.
		if (PlayerPrefs.GetString ("WIND_TUTORIAL", "FALSE").Equals ("FALSE") && _stageManager._isWindy == true) {
			_stageManager._windTutorialManager.WindTutorial ();
		}
	}

	/// <summary>
	/// Reads the current field, so it holds only while _curField is below _fields.Length.
	/// </summary>
	public Vector3 GetHolePos () {
		return _stageManager._groundInfos [_fields [_curField]]._holePos.position;
	}
	
	public Transform GetHoleSizeTr () {
		return _stageManager._groundInfos [_fields [_curField]]._holeSizePos;
	}

	public void SaveStageInfo () {
		// Re-reads _fields before storing the stage's last field index, and stores the clear flag
		// set in CoFinish as "TRUE" or "FALSE".
		PlayerPrefs.SetString ("STAGEMODE_GO_RESULT", "TRUE");
		_fields = DataIOUtil.GetCurFields ();
		PlayerPrefs.SetInt ("STAGEMODE_LAST_FIELD_INDEX", _fields[_fields.Length-1]);
		if (_isSuccess == true) {
			PlayerPrefs.SetString ("STAGEMODE_CLEAR", "TRUE");
		} else {
			PlayerPrefs.SetString ("STAGEMODE_CLEAR", "FALSE");
		}
	}

	void OnDestroy () {
		_instance = null;
	}
}
