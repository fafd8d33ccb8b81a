/*
 * Lays out course layouts (GroundInfo objects) one after another under a parent that slides left.
 * It picks each upcoming layout and its wind from data-table rows, each of which sets a stage
 * limit, three difficulty levels with percentage weights and three wind-strength weights.
 * InitStage or SetJumpStage places the first layout and calls SetNextField, which parks the
 * following layout 20 units further right. NextField then runs CoNextField, which waits, slides
 * the parent 20 units left, moves player and ball to the new start and calls SetNextField again.
 * The level lists, their cursors, the stage counter, _fieldCount and _startX are shared across
 * these calls, so an init method must run before NextField.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StageManager : MonoBehaviour {
    public GameManager _gameManager;
    public UIManager _uiManager;
    public BallManager _ballManager;
    public PlayerManager _playerManager;
    public CloudManager _cloudManager;
    public ParticleManager _particleManager;
    public CameraMovementManager _cameraMovementManager;
    public WindTutorialManager _windTutorialManager;
    /// <summary>
    /// Indexed by layout number: code looks up _groundInfos[_groundNum], and InitStage pairs row i
    /// of the field table with element i, so OnValidate keeps this array sorted by _groundNum.
    /// </summary>
    public GroundInfo[] _groundInfos;
    public GameObject _fieldObj;
    public GameObject _allFieldObj;
    public GameObject _playerObj;
    public BoxCollider2D _windCollider;
    public Material _playerMaterial;
    public Transform _cloudGroupTr;
    public Material _cloudMaterial1;
    public Material _cloudMaterial2;
    /// <summary>
    /// Seconds CoNextField waits before sliding when the shot was neither a special score nor
    /// perfect.
    /// </summary>
    public float _nextStageDelay = 0.7f;

    [HideInInspector] public int _curScore;
    [HideInInspector] public int _curStage;

    /// <summary>
    /// _windForce is 0, 50, 75 or 100 as set by SetWind; _windDirectionType only changes on windy
    /// rolls.
    /// </summary>
    [HideInInspector] public float _windForce;
    [HideInInspector] public E.WIND_DIRECTION_TYPE _windDirectionType;
    [HideInInspector] public bool _isPracticeMode;
    [HideInInspector] public bool _isPerfect = true;

    /// <summary>
    /// Ball reset point. InitStage, SetJumpStage and CoNextField store the layout's start marker
    /// raised 0.5 in y; the result-view setups store the marker unraised.
    /// </summary>
    private Vector3 _startPos = Vector3.zero;

    private int _ranFieldIndex;

    /// <summary>
    /// _curFieldIndex is the layout being played; _nextFieldIndex is the one SetNextField has
    /// already placed to its right.
    /// </summary>
    [HideInInspector] public int _curFieldIndex;
    private int _nextFieldIndex;

    private Vector3 _tempPos;
    private int _tempInt;

    /// <summary>
    /// True while the current layout has wind; it gates WindCheck and SetOffWindCollider and is
    /// cleared by NextField.
    /// </summary>
    [HideInInspector] public bool _isWindy;

    /// <summary>
    /// Counts layouts placed since the last reset; each new layout goes at local x = _fieldCount *
    /// 20 under _fieldObj.
    /// </summary>
    private int _fieldCount;

    /// <summary>
    /// Ten lists of layouts, one per field_level value 0–9; each is shuffled and read in order
    /// through one of the cursors below.
    /// </summary>
    private List<GroundInfo>[] _globalFieldList;
    /// <summary>
    /// Cursors into the shuffled lists for the group's first, second and third level slots. They
    /// start at -1 so the first pick takes element 0, and ShuffleFields puts them back to -1.
    /// </summary>
    private int _firstLevelIndex = -1;
    private int _secondLevelIndex = -1;
    private int _thirdLevelIndex = -1;
    /// <summary>
    /// _startX holds the field parent's target x after the last slide; each CoNextField lowers it
    /// by 20 into _endX, so targets run 0, -20, -40 and do not drift with the easing's leftover
    /// gap.
    /// </summary>
    private float _startX;
    private float _endX;
    private bool _isJumpMode;
    /// <summary>
    /// Ball gravity scale restored on every ball reset.
    /// </summary>
    private float _gravityScale = 0.99f;
    /// <summary>
    /// Stage at which jump mode loops: a base score at or above it caps _curStage at 70, and after
    /// the last jump row the stage counter goes back to 71.
    /// </summary>
    private int _loopStartStage = 70;
    private int _stageGroupId;
    /// <summary>
    /// Jump-table row the loop returns to; set in SetJumpStage only when the base score reaches
    /// _loopStartStage, otherwise it stays 0.
    /// </summary>
    private int _jumpLoopStartStageGroupId;
    /// <summary>
    /// Values of the current stage-group row. The defaults (limit 5, level 1 at 100 percent, no
    /// wind) stay in force if no row's stage_maximum reaches the saved stage.
    /// </summary>
    private int _stageMaximum = 5;
    private int _stageFirstLevel = 1;
    private int _stageFirstLevelPer = 100;
    private int _stageSecondLevel = 2;
    private int _stageSecondLevelPer;
    private int _stageThirdLevel = 3;
    private int _stageThirdLevelPer;
    private int _stageWindPer1;
    private int _stageWindPer2;
    private int _stageWindPer3;

    private Color _tempColor;
    private Color _visibleColor = new Color(1f, 1f, 1f, 1f);
    private Color _invisibleColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Rebuilds the scene behind a result screen from saved prefs: it shows the last layout at the
    /// field origin, puts the player at its start marker, and hides and stills the ball with its
    /// collider off. A saved score equal to the high score switches to the new-best styling.
    /// </summary>
    public void InitStageForResultView() {
        _uiManager._coinAnimator.SetTrigger("Down");
        _curFieldIndex = PlayerPrefs.GetInt("LAST_FIELD_INDEX");

        _gameManager._score = PlayerPrefs.GetInt("LAST_SCORE");

        ConditionCostumeManager._instance._perfectOneRoundCount = PlayerPrefs.GetInt("LAST_PERFECT_SCORE");

        if (_gameManager._score == _gameManager._highScore) {
            _uiManager._uiBackgroundImage.color = new Color32(253, 246, 188, 230);
            _particleManager.PlayParticle(E.PARTICLE_TYPE.POLLEN);
            _uiManager.SetActive(E.UITYPE.NEWBESTLABEL, true);
            _uiManager.SetActive(E.UITYPE.BESTLABEL, false);
        }

        _uiManager.SetScoreText();
        _uiManager.SetActive(E.UITYPE.PERFECT_SCORE, true);

        _groundInfos[_curFieldIndex].gameObject.SetActive(true);
        _groundInfos[_curFieldIndex].transform.localPosition = Vector3.zero;

        _startPos = _groundInfos[_curFieldIndex]._startPos.position;
        _tempPos = _startPos;
        // The player is placed one unit further along z than the start marker, as in the other
        // placements in this class.
        _tempPos.z += 1;

        _playerObj.transform.position = _tempPos;
        _ballManager._ballCollider.enabled = false;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballSpriteRenderer.color = Color.clear;

        _cloudManager.SetWindAnimation();
    }

    /// <summary>
    /// Same layout and player placement as the result view above, but read from the stage-mode pref
    /// key, with no score or UI changes.
    /// </summary>
    public void InitStageForStageModeResultView() {

        _curFieldIndex = PlayerPrefs.GetInt("STAGEMODE_LAST_FIELD_INDEX");
        
        _groundInfos[_curFieldIndex].gameObject.SetActive(true);
        _groundInfos[_curFieldIndex].transform.localPosition = Vector3.zero;

        _startPos = _groundInfos[_curFieldIndex]._startPos.position;
        _tempPos = _startPos;
        _tempPos.z += 1;

        _playerObj.transform.position = _tempPos;
        _ballManager._ballCollider.enabled = false;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballSpriteRenderer.color = Color.clear;
    }

    /// <summary>
    /// Builds the per-level layout lists, loads the stage-group row for the saved stage, and places
    /// the first layout plus the next one.
    /// </summary>
    public void InitStage() {
        // Saved stage number; SetNextField adds one before comparing it with a row's
        // stage_maximum.
        _curStage = PlayerPrefs.GetInt("CurStage", 0);
        _globalFieldList = new List<GroundInfo>[10];

        for (var i = 0; i < _globalFieldList.Length; i++) {
            _globalFieldList[i] = new List<GroundInfo>();
        }

        
        // Row i of the field table describes _groundInfos[i]; its field_level must be 0–9 to fit
        // the ten lists.
        for (var i = 0; i < GLManager.fieldDataTableList.Count; i++) {
            var level = int.Parse(GLManager.fieldDataTableList[i]["field_level"].ToString());
            _globalFieldList[level].Add(_groundInfos[i]);
        }

        ShuffleFields();

        // The expert table is used when the EXPERT pref is "TRUE" or PLAY_COUNT exceeds 5 (unset
        // counts as 1). SetNextField repeats this test so it keeps reading the same table.
        if (PlayerPrefs.GetString("EXPERT", "FALSE").Equals("TRUE") || PlayerPrefs.GetInt("PLAY_COUNT", 1) > 5) {
            for (var i = 0; i < GLManager.expertStageDataTableList.Count; i++) {
                // Takes the first row whose stage_maximum is at least the saved stage, so rows
                // must be in rising order. Example: maxima 10, 20, 30 and saved stage 15 skip row
                // 0 and stop at row 1.
                if (int.Parse(GLManager.expertStageDataTableList[i]["stage_maximum"].ToString()) < _curStage)
                    continue;
                _stageGroupId = i;
                _stageMaximum = int.Parse(GLManager.expertStageDataTableList[i]["stage_maximum"].ToString());
                _stageFirstLevel = int.Parse(GLManager.expertStageDataTableList[i]["stage_first_level"].ToString());
                _stageFirstLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[i]["stage_first_level_per"].ToString());
                _stageSecondLevel = int.Parse(GLManager.expertStageDataTableList[i]["stage_second_level"].ToString());
                _stageSecondLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[i]["stage_second_level_per"].ToString());
                _stageThirdLevel = int.Parse(GLManager.expertStageDataTableList[i]["stage_third_level"].ToString());
                _stageThirdLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[i]["stage_third_level_per"].ToString());
                _stageWindPer1 = int.Parse(GLManager.expertStageDataTableList[i]["stage_wind_per1"].ToString());
                _stageWindPer2 = int.Parse(GLManager.expertStageDataTableList[i]["stage_wind_per2"].ToString());
                _stageWindPer3 = int.Parse(GLManager.expertStageDataTableList[i]["stage_wind_per3"].ToString());
                break;
            }
        }
        else {
            for (var i = 0; i < GLManager.stageDataTableList.Count; i++) {
                if (int.Parse(GLManager.stageDataTableList[i]["stage_maximum"].ToString()) < _curStage)
                    continue;
                _stageGroupId = i;
                _stageMaximum = int.Parse(GLManager.stageDataTableList[i]["stage_maximum"].ToString());
                _stageFirstLevel = int.Parse(GLManager.stageDataTableList[i]["stage_first_level"].ToString());
                _stageFirstLevelPer = int.Parse(GLManager.stageDataTableList[i]["stage_first_level_per"].ToString());
                _stageSecondLevel = int.Parse(GLManager.stageDataTableList[i]["stage_second_level"].ToString());
                _stageSecondLevelPer = int.Parse(GLManager.stageDataTableList[i]["stage_second_level_per"].ToString());
                _stageThirdLevel = int.Parse(GLManager.stageDataTableList[i]["stage_third_level"].ToString());
                _stageThirdLevelPer = int.Parse(GLManager.stageDataTableList[i]["stage_third_level_per"].ToString());
                _stageWindPer1 = int.Parse(GLManager.stageDataTableList[i]["stage_wind_per1"].ToString());
                _stageWindPer2 = int.Parse(GLManager.stageDataTableList[i]["stage_wind_per2"].ToString());
                _stageWindPer3 = int.Parse(GLManager.stageDataTableList[i]["stage_wind_per3"].ToString());
                break;
            }
        }

        // On first start, layout 0 is fixed and the cursors stay at -1. Otherwise the first entry
        // of the shuffled level-0 list is used, moving _firstLevelIndex to 0.
        if (GameManager._isFirstStart) {
            _ranFieldIndex = 0;
            _curFieldIndex = 0;
        }
        else {
            _uiManager.SetActive(E.UITYPE.LIFE, true);
            _ranFieldIndex = Random.Range(0, _globalFieldList[0].Count);
            _firstLevelIndex += 1;
            _curFieldIndex = _globalFieldList[0][_firstLevelIndex]._groundNum;
        }

        _groundInfos[_curFieldIndex].gameObject.SetActive(true);
        _groundInfos[_curFieldIndex].transform.parent = _fieldObj.transform;
        _groundInfos[_curFieldIndex].transform.localPosition = Vector3.zero;

        // The ball's parent goes to the start marker and the player one unit further in z;
        // _startPos keeps the marker raised 0.5 in y for later ball resets.
        _tempPos = _groundInfos[_curFieldIndex]._startPos.position;
        _ballManager.transform.parent.position = _tempPos;
        _tempPos.z += 1;
        _playerObj.transform.position = _tempPos;
        _tempPos.z -= 1;
        _tempPos.y = _tempPos.y + 0.5f;
        _startPos = _tempPos;

        // Places the following layout at local x 20 and rolls wind for the current one.
        SetNextField(_curFieldIndex);

        TrajectoryManager._instance.SetPointGroup();

        _gameManager._isCanPutting = true;
    }

    /// <summary>
    /// Restarts play in jump mode from a stage derived from the high score, reading the jump table
    /// instead of the normal or expert one.
    /// </summary>
    public void SetJumpStage() {
        _isJumpMode = true;
        
        // The layout in play and the prepared next layout are put back under _allFieldObj and
        // hidden before a new layout is chosen.
        _groundInfos[_curFieldIndex].transform.parent = _allFieldObj.transform;
        _groundInfos[_curFieldIndex].gameObject.SetActive(false);
        _groundInfos[_nextFieldIndex].transform.parent = _allFieldObj.transform;
        _groundInfos[_nextFieldIndex].gameObject.SetActive(false);

        _ballManager._ballCollider.enabled = false;

        _fieldCount = 0;
        // Integer division rounds the high score down to a multiple of ten, then one ten is taken
        // off. Examples: 47 gives 30; 95 gives 80, which caps _curStage at 70 while the score
        // stays 80; anything under 10 gives -10.
        var _tempScore = ((_gameManager._highScore / 10) - 1) * 10;

        if (_tempScore >= _loopStartStage) {
            _curStage = _loopStartStage;
        }
        else {
            _curStage = _tempScore;
        }

        // The score is set to the base even when _curStage is capped at the loop start.
        _gameManager._score = _tempScore;

        // At or above the loop start, the first row reaching stage 70 becomes both the group and
        // the loop-return row. Below it, the first row reaching the base score is used.
        for (var i = 0; i < GLManager.jumpStageDataTableList.Count; i++) {
            if (_tempScore >= _loopStartStage) {
                if (int.Parse(GLManager.jumpStageDataTableList[i]["stage_maximum"].ToString()) < _loopStartStage) {
                    continue;
                }

                _jumpLoopStartStageGroupId = i;
            }
            else {
                if (int.Parse(GLManager.jumpStageDataTableList[i]["stage_maximum"].ToString()) < _tempScore)
                    continue;
            }

            _stageGroupId = i;
            _stageMaximum = int.Parse(GLManager.jumpStageDataTableList[i]["stage_maximum"].ToString());
            _stageFirstLevel = int.Parse(GLManager.jumpStageDataTableList[i]["stage_first_level"].ToString());
            _stageFirstLevelPer = int.Parse(GLManager.jumpStageDataTableList[i]["stage_first_level_per"].ToString());
            _stageSecondLevel = int.Parse(GLManager.jumpStageDataTableList[i]["stage_second_level"].ToString());
            _stageSecondLevelPer = int.Parse(GLManager.jumpStageDataTableList[i]["stage_second_level_per"].ToString());
            _stageThirdLevel = int.Parse(GLManager.jumpStageDataTableList[i]["stage_third_level"].ToString());
            _stageThirdLevelPer = int.Parse(GLManager.jumpStageDataTableList[i]["stage_third_level_per"].ToString());
            _stageWindPer1 = int.Parse(GLManager.jumpStageDataTableList[i]["stage_wind_per1"].ToString());
            _stageWindPer2 = int.Parse(GLManager.jumpStageDataTableList[i]["stage_wind_per2"].ToString());
            _stageWindPer3 = int.Parse(GLManager.jumpStageDataTableList[i]["stage_wind_per3"].ToString());
            break;
        }

        // Rolls 1–100 against cumulative level weights. With weights 60/30/10, rolls 1–60 take the
        // first level, 61–90 the second and 91–100 the third; the third branch is also taken
        // whenever the first two weights sum below the roll.
        _tempInt = Random.Range(1, 101);

        if (_tempInt <= _stageFirstLevelPer) {
            Debug.Log("Level =" + _stageFirstLevel);
            // Advances the slot's cursor through its shuffled list, wrapping to 0 at the end so
            // layouts repeat only after the list is used up.
            _firstLevelIndex += 1;
            if (_globalFieldList[_stageFirstLevel].Count == _firstLevelIndex) {
                _firstLevelIndex = 0;
            }

            _curFieldIndex = _globalFieldList[_stageFirstLevel][_firstLevelIndex]._groundNum;
        }
        else if (_tempInt <= _stageSecondLevelPer + _stageFirstLevelPer) {
            Debug.Log("Level =" + _stageSecondLevel);
            _secondLevelIndex += 1;
            if (_globalFieldList[_stageSecondLevel].Count == _secondLevelIndex) {
                _secondLevelIndex = 0;
            }

            _curFieldIndex = _globalFieldList[_stageSecondLevel][_secondLevelIndex]._groundNum;
        }
        else {
            Debug.Log("Level =" + _stageThirdLevel);
            _thirdLevelIndex += 1;
            if (_globalFieldList[_stageThirdLevel].Count == _thirdLevelIndex) {
                _thirdLevelIndex = 0;
            }

            _curFieldIndex = _globalFieldList[_stageThirdLevel][_thirdLevelIndex]._groundNum;
        }

        _groundInfos[_curFieldIndex].transform.parent = _fieldObj.transform;
        // _fieldCount is 0 here, so the layout sits at the field parent's local origin;
        // SetNextField then puts the next one at 20.
        _groundInfos[_curFieldIndex].transform.localPosition = new Vector3(_fieldCount * 20, 0, 0);
        _groundInfos[_curFieldIndex].gameObject.SetActive(true);

        _startPos = _groundInfos[_curFieldIndex]._startPos.position;
        // The player goes to z 2 and the ball to z 1, with the ball raised 0.5 above the marker.
        _startPos.z = 2f;
        _playerObj.transform.position = _startPos;
        _startPos.z -= 1;
        _startPos.y = _startPos.y + 0.5f;
        _ballManager.transform.position = _startPos;
        _ballManager._ballSpriteRenderer.color = Color.white;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballRigidbody.angularVelocity = 0f;
        _ballManager._ballRigidbody.gravityScale = _gravityScale;
        _ballManager._ballCollider.enabled = true;

        SetNextField(_curFieldIndex);
    }

    /// <summary>
    /// Fisher–Yates shuffle of each level list: element i swaps with a random one from i to the
    /// end, since Random.Range's int upper bound is exclusive. The cursors go back to -1 so the
    /// next pick in each slot starts at element 0 of the new order.
    /// </summary>
    private void ShuffleFields() {
        _firstLevelIndex = -1;
        _secondLevelIndex = -1;
        _thirdLevelIndex = -1;

        for (var j = 0; j < _globalFieldList.Length; j++) {
            for (var i = 0; i < _globalFieldList[j].Count; i++) {
                var temp = _globalFieldList[j][i];
                var randomIndex = Random.Range(i, _globalFieldList[j].Count);
                _globalFieldList[j][i] = _globalFieldList[j][randomIndex];
                _globalFieldList[j][randomIndex] = temp;
            }
        }
    }

    /// <summary>
    /// Advances to the next layout every four seconds, each run starting a fresh copy of itself
    /// before it ends; the ball collider is turned off first.
    /// </summary>
    private IEnumerator AutoMode() {
        _ballManager._ballCollider.enabled = false;
        NextField();
        yield return new WaitForSeconds(4f);
        StartCoroutine(AutoMode());
    }

    /// <summary>
    /// Switches wind off at once, before CoNextField's delay, then starts the transition.
    /// </summary>
    public void NextField() {
        _windCollider.enabled = false;
        _isWindy = false;
        StartCoroutine(CoNextField());
    }

    private IEnumerator CoNextField() {
        PracticeButtonDwarfManager._instance.Reset();
        
        // Pause before the slide: 3 s after a special score, 2.5 s after a perfect shot, otherwise
        // _nextStageDelay.
        if (_gameManager._isSpecialScore) {
            yield return new WaitForSeconds(3f);
        }
        else if(_isPerfect) {
            yield return new WaitForSeconds(2.5f);
        }
        else {
            yield return new WaitForSeconds(_nextStageDelay);
        }

        // Hides and re-centres both trajectory point sets. _pointGroup2 is indexed with
        // _pointGroup1's length, so it must be at least as long.
        for (var i = 0; i < TrajectoryManager._instance._pointGroup1.Length; i++) {
            TrajectoryManager._instance._pointGroup1[i]._pointSprite.color = Color.white;
            TrajectoryManager._instance._pointGroup1[i].gameObject.SetActive(false);
            TrajectoryManager._instance._pointGroup1[i].gameObject.transform.position = Vector3.zero;
            TrajectoryManager._instance._pointGroup2[i]._pointSprite.color = Color.white;
            TrajectoryManager._instance._pointGroup2[i].gameObject.SetActive(false);
            TrajectoryManager._instance._pointGroup2[i].gameObject.transform.position = Vector3.zero;
        }
        
        // The old layout index is kept so that layout can be moved back under _allFieldObj once
        // the slide is done.
        var _prevFieldIndex = _curFieldIndex;
        _curFieldIndex = _nextFieldIndex;
        
        // The field table's field_waterfall column, read as the string "1", turns the waterfall
        // sound on for the new layout.
        if (GLManager.fieldDataTableList[_curFieldIndex]["field_waterfall"].ToString().Equals("1")) {
            SoundManager._instance.SetWaterfallSound(true);
        }
        else {
            SoundManager._instance.SetWaterfallSound(false);
        }

        Vector3 _fieldPos = Vector3.zero;
        // The target x is 20 less than the last target. Example: after two slides _startX is -40,
        // so the third slide aims for -60.
        _endX = _startX - 20f;
        _startX = _endX;
        _cameraMovementManager._isCameraMove = false;
        _playerMaterial.color = _invisibleColor;

        // Clouds fade out and back in on their own coroutine while the field slides.
        StartCoroutine(CoCloudMove());
        
        // Each frame moves the parent 3.5 × deltaTime of the way to the target, an easing that
        // never lands exactly, so the loop stops within 0.05. At 60 fps a 20-unit slide takes
        // about 100 frames, roughly 1.7 seconds; the small leftover is not snapped.
        while (Mathf.Abs(_endX - _fieldPos.x) > 0.05f) {
            _fieldPos = _fieldObj.transform.position;
            _fieldPos.x = Mathf.Lerp(_fieldPos.x, _endX, 3.5f * Time.deltaTime);
            _fieldObj.transform.position = _fieldPos;

            yield return null;
        }
        
        // The previous layout leaves _fieldObj so it no longer moves with later slides; it is
        // reparented, not hidden.
        _groundInfos[_prevFieldIndex].transform.parent = _allFieldObj.transform;
        
        _startPos = _groundInfos[_curFieldIndex]._startPos.position;
        _startPos.z += 1;
        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.IDLE);
        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.MOVE);

        // The player is moved and faded in only after this 0.1 s pause.
        yield return new WaitForSeconds(0.1f);

        _playerObj.transform.position = _startPos;
        SetPlayerVisible(true);
        _startPos.z -= 1;
        _startPos.y = _startPos.y + 0.5f;
        _ballManager.transform.position = _startPos;
        _ballManager._ballSpriteRenderer.color = Color.white;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballRigidbody.angularVelocity = 0f;
        _ballManager._ballRigidbody.gravityScale = _gravityScale;
        _ballManager._ballCollider.enabled = true;

        // The new current layout is passed so that the next pick cannot repeat it.
        SetNextField(_curFieldIndex);

        TrajectoryManager._instance.SetPointGroup();

        _gameManager._isCanPutting = true;

        // Offers the ad life when no lives remain, the ad life is unused and PLAY_COUNT_FOR_FLOW
        // is above 0.
        if (_gameManager._life == 0 && !_gameManager._isAdLifeUse && PlayerPrefs.GetInt("PLAY_COUNT_FOR_FLOW", 0) > 0) {
            _uiManager.SetActive(E.UITYPE.ADLIFE, true);
        }

        yield return new WaitForSeconds(1f);

        // The player returns to IDLE one second after the ball is ready.
        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.IDLE);
    }

    /// <summary>
    /// Runs in two phases. For half a second the cloud group eases toward x -5 while alpha drops by
    /// 0.1 per frame. It then jumps to x 5 after InitCloud and, for three seconds, eases back to 0
    /// while alpha rises by 0.05 per frame. The per-frame steps depend on frame rate and can
    /// overshoot 0 and 1, so each phase ends by setting alpha to exactly 0 or 1.
    /// </summary>
    public IEnumerator CoCloudMove() {
        Vector3 _cloudPos = new Vector3(0f, 0, 10f);
        float _time = 0f;

        // The starting colour comes from CostumeManager's material, but the fades are written to
        // this component's two cloud materials.
        var _cloudColor = CostumeManager._instance._cloudMaterial1.color;

        while (_time < 0.5f) {
            _time += Time.deltaTime;
            // Lerps by 10 × deltaTime each frame; at 60 fps that is about a sixth of the remaining
            // distance.
            _cloudPos.x = Mathf.Lerp(_cloudPos.x, -5f, 10f * Time.deltaTime);
            _cloudGroupTr.position = _cloudPos;
            _cloudColor.a -= 0.1f;
            _cloudMaterial1.color = _cloudColor;
            _cloudMaterial2.color = _cloudColor;
            yield return null;
        }
        
        _cloudColor.a = 0;
        _cloudMaterial1.color = _cloudColor;
        _cloudMaterial2.color = _cloudColor;
        _cloudPos.x = 0f;
        _cloudGroupTr.position = _cloudPos;
        
        // Clouds are rebuilt while fully transparent and centred, before being shifted right to
        // slide back in.
        _cloudManager.InitCloud();
        
        _cloudPos.x = 5f;
        _cloudGroupTr.position = _cloudPos;
        
        _time = 0f;

        // At 60 fps alpha reaches 1 after 20 frames; the rest of the three seconds only finishes
        // the slide.
        while (_time < 3f) {
            _time += Time.deltaTime;
            _cloudPos.x = Mathf.Lerp(_cloudPos.x, 0f, 1.5f * Time.deltaTime);
            _cloudGroupTr.position = _cloudPos;
            _cloudColor.a += 0.05f;
            _cloudMaterial1.color = _cloudColor;
            _cloudMaterial2.color = _cloudColor;
            yield return null;
        }

        _cloudColor.a = 1f;
        _cloudMaterial1.color = _cloudColor;
        _cloudMaterial2.color = _cloudColor;
    }

    /// <summary>
    /// Called once per new current layout. It bumps the stage and placement counters, rolls wind,
    /// moves to the next stage-group row when the stage passes its limit, then picks and places the
    /// next layout.
    /// </summary>
    private void SetNextField(int fieldIndex) {
        _curStage += 1;
        _fieldCount += 1;
        // Wind roll 1–100 against cumulative wind weights; the result applies to the layout now
        // being played, since NextField cleared wind before the slide. Example: weights 20/10/5
        // give weak on 1–20, medium on 21–30, strong on 31–35 and none on 36–100.
        _tempInt = Random.Range(1, 101);

        if (_stageWindPer1 == 0 && _stageWindPer2 == 0 && _stageWindPer3 == 0) {
            SetWind(false, 0);
        }
        else {
            if (_stageWindPer1 != 0 && _tempInt <= _stageWindPer1) {
                SetWind(true, 1);
            }
            else if (_stageWindPer2 != 0 && _tempInt <= _stageWindPer1 + _stageWindPer2) {
                SetWind(true, 2);
            }
            else if (_stageWindPer3 != 0 && _tempInt <= _stageWindPer1 + _stageWindPer2 + _stageWindPer3) {
                SetWind(true, 3);
            }
            else {
                SetWind(false, 0);
            }
        }

        if (_isJumpMode) {
            // The stage counter has passed the row's limit, so play moves to another row and the
            // lists are reshuffled.
            if (_curStage > _stageMaximum) {
                //jump_mode에 ground 중복없이 랜덤으로 나오도록. 마지막까지 도달하면 반복구역으로 넘어가도록.
                if (GLManager.jumpStageDataTableList.Count == _stageGroupId + 1) {
                    // At the last jump row, play returns to the loop-start row and the stage is
                    // set to 71, so it cycles through the rows from there.
                    _stageGroupId = _jumpLoopStartStageGroupId;
                    _curStage = _loopStartStage + 1;
                }
                else {
                    _stageGroupId += 1;
                }

                Debug.Log("********************************");
                Debug.Log("stage group id = " + _stageGroupId);
                Debug.Log("********************************");
                _stageMaximum = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_maximum"].ToString());
                _stageFirstLevel = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_first_level"].ToString());
                _stageFirstLevelPer = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_first_level_per"].ToString());
                _stageSecondLevel = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_second_level"].ToString());
                _stageSecondLevelPer = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_second_level_per"].ToString());
                _stageThirdLevel = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_third_level"].ToString());
                _stageThirdLevelPer =
                    int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_third_level_per"].ToString());
                _stageWindPer1 = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_wind_per1"].ToString());
                _stageWindPer2 = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_wind_per2"].ToString());
                _stageWindPer3 = int.Parse(GLManager.jumpStageDataTableList[_stageGroupId]["stage_wind_per3"].ToString());
                ShuffleFields();
            }
        }
        else if(PlayerPrefs.GetString("EXPERT", "FALSE").Equals("TRUE") || PlayerPrefs.GetInt("PLAY_COUNT", 1) > 5) {
            // The normal and expert tables move to the following row when the stage passes its
            // limit.
            if (_curStage > _stageMaximum) {
                _stageGroupId += 1;
                _stageMaximum = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_maximum"].ToString());
                _stageFirstLevel = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_first_level"].ToString());
                _stageFirstLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_first_level_per"].ToString());
                _stageSecondLevel = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_second_level"].ToString());
                _stageSecondLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_second_level_per"].ToString());
                _stageThirdLevel = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_third_level"].ToString());
                _stageThirdLevelPer =
                    int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_third_level_per"].ToString());
                _stageWindPer1 = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_wind_per1"].ToString());
                _stageWindPer2 = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_wind_per2"].ToString());
                _stageWindPer3 = int.Parse(GLManager.expertStageDataTableList[_stageGroupId]["stage_wind_per3"].ToString());
                ShuffleFields();
            }
        }
        else {
            if (_curStage > _stageMaximum) {
                _stageGroupId += 1;
                _stageMaximum = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_maximum"].ToString());
                _stageFirstLevel = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_first_level"].ToString());
                _stageFirstLevelPer =
                    int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_first_level_per"].ToString());
                _stageSecondLevel = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_second_level"].ToString());
                _stageSecondLevelPer =
                    int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_second_level_per"].ToString());
                _stageThirdLevel = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_third_level"].ToString());
                _stageThirdLevelPer =
                    int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_third_level_per"].ToString());
                _stageWindPer1 = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_wind_per1"].ToString());
                _stageWindPer2 = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_wind_per2"].ToString());
                _stageWindPer3 = int.Parse(GLManager.stageDataTableList[_stageGroupId]["stage_wind_per3"].ToString());
                ShuffleFields();
            }
        }
        
        // Fresh 1–100 roll for the level, using the same weight bands as SetJumpStage.
        _tempInt = Random.Range(1, 101);

        while (true) {
            if (_tempInt <= _stageFirstLevelPer) {
                Debug.Log("Level =" + _stageFirstLevel);
                _firstLevelIndex += 1;
                if (_globalFieldList[_stageFirstLevel].Count == _firstLevelIndex) {
                    _firstLevelIndex = 0;
                }

                _nextFieldIndex = _globalFieldList[_stageFirstLevel][_firstLevelIndex]._groundNum;
            }
            else if (_tempInt <= _stageSecondLevelPer + _stageFirstLevelPer) {
                Debug.Log("Level =" + _stageSecondLevel);
                _secondLevelIndex += 1;
                if (_globalFieldList[_stageSecondLevel].Count == _secondLevelIndex) {
                    _secondLevelIndex = 0;
                }

                _nextFieldIndex = _globalFieldList[_stageSecondLevel][_secondLevelIndex]._groundNum;
            }
           else {
                Debug.Log("Level =" + _stageThirdLevel);
                _thirdLevelIndex += 1;
                if (_globalFieldList[_stageThirdLevel].Count == _thirdLevelIndex) {
                    _thirdLevelIndex = 0;
                }

                _nextFieldIndex = _globalFieldList[_stageThirdLevel][_thirdLevelIndex]._groundNum;
            }

            // A repeat of the current layout triggers a reshuffle, which resets the cursors. The
            // same roll then retries the pick from element 0 of the same level's list.
            if (_nextFieldIndex == fieldIndex) {
                ShuffleFields();
                continue;
            }

            break;
        }
        

        // The next layout is parked under the field parent at local x = _fieldCount * 20, one
        // slide to the right of the current one.
        _groundInfos[_nextFieldIndex].transform.parent = _fieldObj.transform;
        _groundInfos[_nextFieldIndex].transform.localPosition = new Vector3(_fieldCount * 20, 0, 0);
        _groundInfos[_nextFieldIndex].gameObject.SetActive(true);
    }

    /// <summary>
    /// The parameter _isWindy shadows the field, hence this._isWindy for the stored flag. Without
    /// wind, force and cloud speed drop to zero. With wind, a 50/50 roll picks left or right, and
    /// power 1, 2 or 3 sets force 50, 75 or 100 with matching cloud speed, particles and sound.
    /// </summary>
    private void SetWind(bool _isWindy, int _power) {
        switch (_isWindy) {
            case false:
                _windForce = 0f;
                _cloudManager.SetCloudSpeed(0, E.WIND_DIRECTION_TYPE.LEFT);
                _particleManager.CoSetWind(E.WIND_DIRECTION_TYPE.LEFT, 0);
                this._isWindy = false;
                break;

            case true:
                _tempInt = Random.Range(0, 2);
                switch (_tempInt) {
                    case 0:
                        _windDirectionType = E.WIND_DIRECTION_TYPE.LEFT;
                        break;

                    case 1:
                        _windDirectionType = E.WIND_DIRECTION_TYPE.RIGHT;
                        break;
                }

                switch (_power) {
                    case 1:
                        _windForce = 50f;
                        _cloudManager.SetCloudSpeed(1, _windDirectionType);
                        _particleManager.CoSetWind(_windDirectionType, 1);
                        SoundManager._instance.PlaySFX(E.SFXTYPE.WIND_WEAK);
                        break;

                    case 2:
                        _windForce = 75f;
                        _cloudManager.SetCloudSpeed(2, _windDirectionType);
                        _particleManager.CoSetWind(_windDirectionType, 2);
                        SoundManager._instance.PlaySFX(E.SFXTYPE.WIND_MEDIUM);
                        break;

                    case 3:
                        _windForce = 100f;
                        _cloudManager.SetCloudSpeed(3, _windDirectionType);
                        _particleManager.CoSetWind(_windDirectionType, 3);
                        SoundManager._instance.PlaySFX(E.SFXTYPE.WIND_STRONG);
                        break;
                }

                this._isWindy = true;

                // The wind tutorial runs while the WIND_TUTORIAL pref is "FALSE", which is also
                // its value when unset.
                if (PlayerPrefs.GetString("WIND_TUTORIAL", "FALSE").Equals("FALSE")) {
                    _windTutorialManager.WindTutorial();
                }


                break;
        }
    }

    /// <summary>
    /// Turns the wind collider on only for a windy layout; SetOffWindCollider below turns it off
    /// again and does nothing when there is no wind.
    /// </summary>
    public void WindCheck() {
        if (_isWindy) {
            _windCollider.enabled = true;
        }
    }

    public void SetOffWindCollider() {
        if (!_isWindy) {
            return;
        }

        _windCollider.enabled = false;
    }

    /// <summary>
    /// Puts the ball back on the current start point without changing layout: StageModeManager's
    /// start in stage mode, otherwise _startPos. The collider is off during the move and back on
    /// afterwards, and drag, velocities and gravity are cleared or restored.
    /// </summary>
    public void Retry() {
        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.IDLE);
        _ballManager._ballCollider.enabled = false;
        _ballManager._ballRigidbody.drag = 0f;
        _ballManager._ballRigidbody.gravityScale = _gravityScale;

        if (_gameManager._isStageMode) {
            _ballManager.transform.position = StageModeManager._instance._startPos;
        }
        else {
            _ballManager.transform.position = _startPos;
        }

        _ballManager._ballCollider.enabled = true;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballRigidbody.angularVelocity = 0f;

        TrajectoryManager._instance.SetPointGroup();

        _gameManager._isCanPutting = true;
        // The ad-life prompt uses the same test as CoNextField, plus the stage-mode exclusion.
        if (!_gameManager._isStageMode && _gameManager._life == 0 && !_gameManager._isAdLifeUse && PlayerPrefs.GetInt("PLAY_COUNT_FOR_FLOW", 0) > 0) {
            _uiManager.SetActive(E.UITYPE.ADLIFE, true);
        }
    }

    /// <summary>
    /// Returns false only when the point is within 2.5 units of the hole and not below it;
    /// everything else is true. Example, with the hole at (0,0): (1,1) is 1.41 away and above, so
    /// false; (1,-1) is below, so true; (3,0) is 3 away, so true.
    /// </summary>
    public bool DistanceCheck(Vector3 _pointPos) {
        var _distance = Vector3.Distance(_pointPos, _groundInfos[_curFieldIndex]._holePos.position);

        if (_distance > 2.5f) {
            return true;
        }
        else {
            if (_groundInfos[_curFieldIndex]._holePos.position.y > _pointPos.y) {
                return true;
            }
            else {
                return false;
            }
        }
    }

    /// <summary>
    /// Hole marker position of the layout being played.
    /// </summary>
    public Vector3 GetHolePos() {
        return _groundInfos[_curFieldIndex]._holePos.position;
    }

    /// <summary>
    /// Hiding is instant; showing starts CoSetVisiblePlayer's fade.
    /// </summary>
    public void SetPlayerVisible(bool _isVisible) {
        switch (_isVisible) {
            case false:
                _playerMaterial.color = _invisibleColor;
                break;

            case true:
                StartCoroutine(CoSetVisiblePlayer());
                break;
        }
    }

    /// <summary>
    /// Raises alpha by 0.1 every 0.1 s from zero, about ten steps or one second, then sets the
    /// fully opaque colour once alpha reaches 1.
    /// </summary>
    private IEnumerator CoSetVisiblePlayer() {
        _tempColor = _invisibleColor;

        while (true) {
            if (_tempColor.a >= 1f) {
                _playerMaterial.color = _visibleColor;
                break;
            }
            else {
                _tempColor.a += 0.1f;
                _playerMaterial.color = _tempColor;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    /// <summary>
    /// Practice start sequence: waits of 0.5 s, 0.1 s, 1.3 s and 0.7 s lead to CoSetPractice
    /// resetting the ball. After 2 more seconds, the practice text and result-screen UI are hidden.
    /// </summary>
    public IEnumerator CoInitPracticeMode() {
        _isPracticeMode = true;
        _gameManager._isPlaying = true;
        TrajectoryManager._instance.ResetPoint();
        
        // A pending first-practice flag is cleared and the counting animation is skipped;
        // otherwise the counting animation plays.
        if (PlayerPrefs.GetString("NEW_FIRST_PRACTICE", "FALSE").Equals("TRUE")) {
            PlayerPrefs.SetString("NEW_FIRST_PRACTICE", "FALSE");
        }
        else {
            _uiManager.PlayPracticeCountingAnim();
        }

        _uiManager.SetActive(E.UITYPE.PERFECT_SCORE, false);
        _uiManager.SetActive(E.UITYPE.EVERYPLAY_PRACTICE, true);

        yield return new WaitForSeconds(0.5f);

        _uiManager.PlayUIAnimation(E.UI_ANIM_TYPE.PRACTICE_PLAY);
        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.IDLE);


        yield return new WaitForSeconds(0.1f);

        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.START);

        yield return new WaitForSeconds(1.3f);

        _uiManager._practiceTextObj.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        StartCoroutine(CoSetPractice());

        yield return new WaitForSeconds(2f);

        _uiManager._practiceTextObj.SetActive(false);
        _uiManager.SetActive(E.UITYPE.RESTART, false);
        _uiManager.SetActive(E.UITYPE.PRACTICE, false);
        _uiManager.SetActive(E.UITYPE.GAMECENTERRESULT, false);
        _uiManager.SetActive(E.UITYPE.EVERYPLAY_RESULT_MENU, false);
        _uiManager.SetActive(E.UITYPE.EVERYPLAY_RESULT_LINK, false);
        _uiManager.SetActive(E.UITYPE.NEWBESTLABEL, false);
        _uiManager.SetActive(E.UITYPE.BESTLABEL, false);
        _uiManager._labelAnimator1.gameObject.SetActive(false);
        _uiManager._labelAnimator2.gameObject.SetActive(false);
        yield return null;
    }

    /// <summary>
    /// Resets the ball to _startPos on the current layout, stops camera following and wind, and
    /// sets up the practice trajectory points.
    /// </summary>
    public IEnumerator CoSetPractice() {
        if (_cameraMovementManager._isCameraMove) {
            _cameraMovementManager._isCameraMove = false;
        }

        _playerManager.PlayAnim(E.PLAYER_ANIMATION_TYPE.IDLE);
        _windCollider.enabled = false;
        _ballManager._ballCollider.enabled = false;
        _ballManager._ballRigidbody.drag = 0f;
        _ballManager._ballRigidbody.gravityScale = _gravityScale;
        _ballManager.transform.position = _startPos;
        _ballManager._ballCollider.enabled = true;
        _ballManager._ballRigidbody.velocity = Vector2.zero;
        _ballManager._ballSpriteRenderer.color = Color.white;
        _ballManager._ballRigidbody.angularVelocity = 0f;

        TrajectoryManager._instance.SetPracticePoint();

        _gameManager._isCanPutting = true;

        yield return null;
    }

    /// <summary>
    /// Editor callback on inspector changes: keeps _groundInfos sorted by _groundNum so that array
    /// position matches layout number.
    /// </summary>
    private void OnValidate() {
        System.Array.Sort(_groundInfos, (a, b) => a._groundNum.CompareTo(b._groundNum));
    }
}
