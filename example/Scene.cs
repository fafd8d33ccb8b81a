/*
 * Builds a fresh scene of game objects and components. Load creates each manager through the small
 * helpers below, wires the managers' fields to one another, and supplies hidden objects and
 * placeholder components wherever the game reads them. Counts come from the data tables and enums:
 * one layout per field-table row, one goal marker per hole of the longest stage, and one UI or
 * popup object per enum name, in enum order. Objects that must start unseen are created and then
 * deactivated. The stage chosen on the previous select screen is read before anything is rebuilt
 * and written into the new select screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Builds what the Unity scene would hold: the real classes, their fields wired as the scene wires
/// them. One GroundInfo per row of the field table, under the hidden holder; the stage select
/// screen is part of the same scene.
/// </summary>
public static class Scene {

	/// <summary>
	/// Ends the current scene and builds a new one in endless or stage mode; its start runs on the
	/// first frame. The stage chosen on the old scene's select screen is carried over, as the ready
	/// popup's play does.
	/// </summary>
	public static void Load (bool _isStageMode) {
		// The stage is read before the scene is cleared and is handed to the new select screen at
		// the end of Load; it is 0 when no select screen exists.
		int _readyStage = StageSelectManager._instance != null ? StageSelectManager._instance._readyStage : 0;
		PlayerLoop.Clear ();

		// A single cloud material is shared by StageManager._cloudMaterial1 and
		// CostumeManager._cloudMaterial1, so both fields refer to the same object.
		Material _cloudMaterial = new Material ();
		GameManager _gameManager = Add<GameManager> ("GameManager");
		StageManager _stageManager = Add<StageManager> ("StageManager");
		StageModeManager _stageModeManager = Add<StageModeManager> ("StageModeManager");
		UIManager _uiManager = Add<UIManager> ("UIManager");

		_gameManager._isStageMode = _isStageMode;
		_gameManager._stageManager = _stageManager;
		_gameManager._stageModeManager = _stageModeManager;
		_gameManager._heightManager = Add<HeightManager> ("HeightManager");
		_gameManager._heightManager._heightMarkerObj = new GameObject ("HeightMarker");
		_gameManager._shutterObj = Hidden ("Shutter");

		// The field, the hidden holder and one layout per field table row, each start and hole at a
		// height of its own.
		_stageManager._fieldObj = new GameObject ("Field");
		_stageManager._allFieldObj = Hidden ("AllField");
		// There is one GroundInfo per field-table row, numbered by its row.
		_stageManager._groundInfos = new GroundInfo[GLManager.fieldDataTableList.Count];
		for (int i = 0; i < _stageManager._groundInfos.Length; i++) {
			GroundInfo _ground = Add<GroundInfo> ("Ground" + i, _stageManager._allFieldObj.transform);
			_ground._groundNum = i;
			// Layout i has its start at y 1 + 0.5i and its hole at y 0.5i, with the hole-size
			// point 0.5 below the hole. For layout 2 that gives a start at y 2, a hole at y 1 and
			// a size point at y 0.5.
			_ground._startPos = Point ("Start", _ground.transform, new Vector3 (-6f, 1f + i * 0.5f, 0f));
			_ground._holePos = Point ("Hole", _ground.transform, new Vector3 (6f, i * 0.5f, 0f));
			_ground._holeSizePos = Point ("HoleSize", _ground.transform, new Vector3 (6f, i * 0.5f - 0.5f, 0f));
			// Each layout starts inactive under the hidden holder; Program.OnField lists only
			// active layouts parented to Field.
			_ground.gameObject.SetActive (false);
			_stageManager._groundInfos [i] = _ground;
		}

		// The ball is made a child of BallSpawn, the spawn point named in BallManager's summary.
		BallManager _ballManager = Add<BallManager> ("Ball", new GameObject ("BallSpawn").transform);
		_ballManager._ballCollider = _ballManager.gameObject.AddComponent<CircleCollider2D> ();
		_ballManager._ballRigidbody = _ballManager.gameObject.AddComponent<Rigidbody2D> ();
		_ballManager._ballSpriteRenderer = _ballManager.gameObject.AddComponent<SpriteRenderer> ();
		_ballManager._ballParticle = _ballManager.gameObject.AddComponent<ParticleSystem> ();

		PlayerManager _playerManager = Add<PlayerManager> ("Player");
		_playerManager._playerAnimator = _playerManager.gameObject.AddComponent<Animator> ();

		CloudManager _cloudManager = Add<CloudManager> ("CloudManager");
		_cloudManager._windAnimator = Add<Animator> ("WindAnimation");
		_stageManager._cloudGroupTr = new GameObject ("Clouds").transform;
		// Three clouds are spaced 4 units apart, the same spacing CloudManager.InitCloud restores.
		_cloudManager._cloudTrs = new Transform[3];
		for (int i = 0; i < _cloudManager._cloudTrs.Length; i++) {
			_cloudManager._cloudTrs [i] = Point ("Cloud" + i, _stageManager._cloudGroupTr, new Vector3 (i * 4f, 0f, 0f));
		}

		ParticleManager _particleManager = Add<ParticleManager> ("ParticleManager");
		// There is one particle system per E.PARTICLE_TYPE name in enum order, so
		// ParticleManager.PlayParticle can index the array by (int)type.
		_particleManager._particles = Many<ParticleSystem> (Enum.GetNames (typeof (E.PARTICLE_TYPE)));
		_particleManager._windParticle = Add<ParticleSystem> ("WindParticle");

		_stageManager._gameManager = _gameManager;
		_stageManager._uiManager = _uiManager;
		_stageManager._ballManager = _ballManager;
		_stageManager._playerManager = _playerManager;
		_stageManager._cloudManager = _cloudManager;
		_stageManager._particleManager = _particleManager;
		_stageManager._cameraMovementManager = Add<CameraMovementManager> ("Camera");
		_gameManager._cameraTr = _stageManager._cameraMovementManager.transform;
		_stageManager._windTutorialManager = Add<WindTutorialManager> ("WindTutorial");
		_stageManager._windTutorialManager._tutorialObj = Hidden ("WindTutorialView");
		_stageManager._playerObj = _playerManager.gameObject;
		_stageManager._windCollider = Add<BoxCollider2D> ("WindZone");
		_stageManager._windCollider.enabled = false;
		_stageManager._playerMaterial = new Material ();
		_stageManager._cloudMaterial1 = _cloudMaterial;
		_stageManager._cloudMaterial2 = new Material ();

		// One hidden object is made per enum name, in order, so a cast value such as
		// (int)E.POPUP_TYPE.AD_GOD indexes the array.
		_uiManager._uiObjs = Hidden (Enum.GetNames (typeof (E.UITYPE)));
		_uiManager._popupObjs = Hidden (Enum.GetNames (typeof (E.POPUP_TYPE)));
		_uiManager._scoreText = Add<Text> ("ScoreText");
		_uiManager._ballCountText = Add<Text> ("BallCountText");
		_uiManager._resultViewObj = Hidden ("ResultView");
		_uiManager._resultTitleText = Add<Text> ("ResultTitleText");
		_uiManager._resultRewardText = Add<Text> ("ResultRewardText");
		_uiManager._coinAnimator = Add<Animator> ("Coin");
		_uiManager._labelAnimator1 = Add<Animator> ("Label1");
		_uiManager._labelAnimator2 = Add<Animator> ("Label2");
		_uiManager._practiceCountingAnimator = Add<Animator> ("PracticeCounting");
		_uiManager._uiAnimator = Add<Animator> ("UI");
		_uiManager._uiBackgroundImage = Add<Image> ("UIBackground");
		_uiManager._practiceTextObj = Hidden ("PracticeText");

		// Goal markers for the longest stage.
		int _goalCount = 0;
		// The goal count is the largest number of '|'-separated entries in any stage's
		// stage_fields. For example, rows "1|4|2" and "3|5" give 3.
		for (int i = 0; i < GLManager.stageModeDataTableList.Count; i++) {
			_goalCount = Math.Max (_goalCount, GLManager.stageModeDataTableList [i] ["stage_fields"].ToString ().Split ('|').Length);
		}
		// The goal markers are named Goal0 up to Goal(n-1).
		_stageModeManager._goalInfos = Many<GoalInfo> (Names ("Goal", _goalCount));
		foreach (GoalInfo _goal in _stageModeManager._goalInfos) {
			_goal._stageGoalAnimator = _goal.gameObject.AddComponent<Animator> ();
			_goal.gameObject.SetActive (false);
		}
		_stageModeManager._goalBarRectTr = Add<RectTransform> ("GoalBar");
		_stageModeManager._goalBarRectTr.gameObject.SetActive (false);
		_stageModeManager._stageManager = _stageManager;
		_stageModeManager._ballManager = _ballManager;
		_stageModeManager._playerManager = _playerManager;
		_stageModeManager._uiManager = _uiManager;
		_stageModeManager._snapshot = Add<Snapshot> ("Snapshot");
		_stageModeManager._playerObj = _playerManager.gameObject;
		_stageModeManager._costumeRewardObj = Hidden ("CostumeReward");
		_stageModeManager._coinRewardObj = Hidden ("CoinReward");
		_stageModeManager._rewardTitleText = Add<Text> ("RewardTitleText");
		_stageModeManager._coinRewardText = Add<Text> ("CoinRewardText");
		_stageModeManager._costumeRewardImage = Add<Image> ("CostumeRewardImage");

		// Each trail gets ten hidden points.
		TrajectoryManager _trajectoryManager = Add<TrajectoryManager> ("TrajectoryManager");
		_trajectoryManager._pointGroup1 = Points ("Point1_");
		_trajectoryManager._pointGroup2 = Points ("Point2_");

		SoundManager _soundManager = Add<SoundManager> ("SoundManager");
		_soundManager._sfxSource = Add<AudioSource> ("SFX");
		_soundManager._waterfallSource = Add<AudioSource> ("Waterfall");
		string[] _sfxNames = Enum.GetNames (typeof (E.SFXTYPE));
		// Each clip is named after its E.SFXTYPE value, in enum order, so SoundManager.PlaySFX can
		// index by (int)type.
		_soundManager._sfxClips = new AudioClip[_sfxNames.Length];
		for (int i = 0; i < _sfxNames.Length; i++) {
			_soundManager._sfxClips [i] = new AudioClip { name = _sfxNames [i] };
		}

		Add<PracticeButtonDwarfManager> ("PracticeButtonDwarf");
		Add<CostumeManager> ("CostumeManager")._cloudMaterial1 = _cloudMaterial;
		Add<LabelManager> ("LabelManager");
		Add<StoreManager> ("StoreManager");
		Add<ConditionCostumeManager> ("ConditionCostumeManager");
		ImageContainerManager _imageContainerManager = Add<ImageContainerManager> ("ImageContainerManager");
		_imageContainerManager._costumeTumbSprites = new Sprite[GLManager.costumeDataTableList.Count];
		for (int i = 0; i < _imageContainerManager._costumeTumbSprites.Length; i++) {
			// Missing art: a blank placeholder sprite per costume.
			_imageContainerManager._costumeTumbSprites [i] = new Sprite { name = "Costume" + i };
		}
		Add<DontDestroyManager> ("DontDestroyManager")._imageContainerManager = _imageContainerManager;

		// The stage select screen.
		StageSelectManager _stageSelectManager = Add<StageSelectManager> ("StageSelectManager");
		_stageSelectManager._readyStage = _readyStage;
		_stageSelectManager._missionFailObj = Hidden ("MissionFail");
		_stageSelectManager._missionCompleteObj = Hidden ("MissionComplete");
		_stageSelectManager._stageNumText = Add<Text> ("StageNumText");
		_stageSelectManager._missionText = Add<Text> ("MissionText");
		_stageSelectManager._needBallText = Add<Text> ("NeedBallText");
		_stageSelectManager._stageNumInNeedBallPopupText = Add<Text> ("NeedBallStageNumText");
		_stageSelectManager._needBallInNeedBallPopupText = Add<Text> ("NeedBallCountText");
		// StageUIManager has its own popup set, separate from UIManager's; Handle's select event
		// hides these popups, and State's select view lists them.
		Add<StageUIManager> ("StageUIManager")._popupObjs = Hidden (Enum.GetNames (typeof (E.POPUP_TYPE)));
	}

	/// <summary>
	/// Creates a named object under _parent, or at the root when _parent is null, and returns the
	/// component of type T added to it.
	/// </summary>
	static T Add<T> (string _name, Transform _parent = null) where T : Component, new() {
		GameObject _obj = new GameObject (_name);
		_obj.transform.parent = _parent;
		return _obj.AddComponent<T> ();
	}

	/// <summary>
	/// Creates one root object with a T component per name, in the order of the names.
	/// </summary>
	static T[] Many<T> (string[] _names) where T : Component, new() {
		T[] _components = new T[_names.Length];
		for (int i = 0; i < _names.Length; i++) {
			_components [i] = Add<T> (_names [i]);
		}
		return _components;
	}

	/// <summary>
	/// The object is created and then deactivated, so it starts hidden.
	/// </summary>
	static GameObject Hidden (string _name) {
		GameObject _obj = new GameObject (_name);
		_obj.SetActive (false);
		return _obj;
	}

	static GameObject[] Hidden (string[] _names) {
		GameObject[] _objs = new GameObject[_names.Length];
		for (int i = 0; i < _names.Length; i++) {
			_objs [i] = Hidden (_names [i]);
		}
		return _objs;
	}

	/// <summary>
	/// The position is set relative to the parent after parenting.
	/// </summary>
	static Transform Point (string _name, Transform _parent, Vector3 _localPos) {
		Transform _point = new GameObject (_name).transform;
		_point.parent = _parent;
		_point.localPosition = _localPos;
		return _point;
	}

	/// <summary>
	/// Produces the prefix followed by each index from 0; a count of 0 gives an empty array.
	/// </summary>
	static string[] Names (string _prefix, int _count) {
		string[] _names = new string[_count];
		for (int i = 0; i < _count; i++) {
			_names [i] = _prefix + i;
		}
		return _names;
	}

	/// <summary>
	/// Makes ten points named by the prefix plus 0–9, each with a sprite renderer and each starting
	/// hidden.
	/// </summary>
	static PointInfo[] Points (string _prefix) {
		PointInfo[] _points = Many<PointInfo> (Names (_prefix, 10));
		foreach (PointInfo _point in _points) {
			_point._pointSprite = _point.gameObject.AddComponent<SpriteRenderer> ();
			_point.gameObject.SetActive (false);
		}
		return _points;
	}
}
