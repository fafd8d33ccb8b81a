/*
 * Drives the stage mode through Program's events: "select n" opens stage n on the select screen,
 * "stage" starts it, "in" and "miss" end a shot, "giveup" declines the second chance and "result"
 * reopens the saved result. The checks read the StageModeManager, StageSelectManager and
 * StageUIManager singletons and the saved values (COIN, BALL, COSTUME_ and STAGEMODE_ keys, and
 * medal and clear values through DataIOUtil). Stage 0 plays layouts 0, 3 and 5 and needs 3 balls,
 * stage 1 is cleared after two holes and rewards a costume, and stage 2 needs 12 balls.
 */
using UnityEngine;
using Xunit;

public class StageModeTests : GameTest {

	static StageSelectManager Select { get { return StageSelectManager._instance; } }

	/// <summary>
	/// Reads the select screen's own StageUIManager popups, not the game screen's UIManager popups
	/// that Shown checks.
	/// </summary>
	static bool SelectShown (E.POPUP_TYPE _type) {
		return StageUIManager._instance._popupObjs [(int)_type].activeSelf;
	}

	[Fact]
	public void SelectingAStageOpensItsReadyPopup () {
		Play ("select 0");

		Assert.Equal (0, Select._readyStage);
		Assert.True (SelectShown (E.POPUP_TYPE.STAGEMODE_READY));
		// Stage 0 is displayed as "# 1", its mission text holds the value 1 as ">1<", and its ball
		// cost reads "-3".
		Assert.Equal ("# 1", Select._stageNumText.text);
		Assert.Contains (">1<", Select._missionText.text);
		Assert.Equal ("-3", Select._needBallText.text);
	}

	[Fact]
	public void StartingAStageLaysItsHoles20Apart () {
		Play ("select 0", "stage");

		// Each layout sits at its index in the stage times 20 on x, with one goal marker per hole
		// shown and the fourth left hidden.
		Assert.Equal (new[] { 0, 3, 5 }, StageMode._fields);
		for (int i = 0; i < 3; i++) {
			Assert.Equal (i * 20f, Stage._groundInfos [StageMode._fields [i]].transform.position.x);
			Assert.True (StageMode._goalInfos [i].gameObject.activeSelf);
		}
		Assert.False (StageMode._goalInfos [3].gameObject.activeSelf);
		Assert.Equal (160f, StageMode._goalBarRectTr.sizeDelta.x);
		Assert.Equal (3, StageMode._curBall);
		// The start point is 0.5 above the first layout's start marker, and a miss returns the
		// ball to it.
		Assert.Equal (Stage._groundInfos [0]._startPos.position.y + 0.5f, StageMode._startPos.y);
		Assert.True (Game._isCanPutting);
		Assert.False (GameManager._isFirstStart);
	}

	[Fact]
	public void ClearingTheLastHoleFinishesWithRewardAndMedal () {
		Play ("select 0", "stage", "in");
		// After the first hole the field has slid 20 left, the ball sits on layout 3's start, and
		// the second goal marker plays Player_Start.
		AssertNear (-20f, Stage._fieldObj.transform.position.x);
		Assert.Equal (1, StageMode._curField);
		Assert.Equal (Stage._groundInfos [3]._startPos.position.y + 0.5f, BallPos.y);
		Assert.Equal ("Player_Start", StageMode._goalInfos [1]._stageGoalAnimator.state);

		Play ("in", "in");

		Assert.True (StageMode._isSuccess);
		Assert.Equal ("Clear!", Stage._uiManager._resultTitleText.text);
		// A first clear of stage 0 pays 50 coins, shown as the text "50", saves medal 1, marks the
		// stage cleared and takes a snapshot texture.
		Assert.Equal (50, PlayerPrefs.GetInt ("COIN"));
		Assert.Equal ("50", StageMode._rewardValue);
		Assert.True (Shown (E.POPUP_TYPE.STAGEMODE_REWARD));
		Assert.Equal (1, DataIOUtil.GetMedal ());
		Assert.Equal ("TRUE", DataIOUtil.GetCurStageClearValue ());
		Assert.NotNull (StageMode._snapshot._snapShotTexture);
	}

	[Fact]
	public void AMissRetriesThenOffersASecondChanceThenTheResult () {
		// Stage 1 starts with 2 balls: the first miss leaves 1 and returns the ball to the start,
		// the second opens the AD_GOD popup instead of the result, and "giveup" then shows
		// "Failed" and counts one death.
		PlayerPrefs.SetInt ("PLAY_COUNT_FOR_FLOW", 1);
		Play ("select 1", "stage");
		Stage._ballManager.transform.position = new Vector3 (0f, -9f, 0f);

		Play ("miss");
		Assert.Equal (1, StageMode._curBall);
		Assert.Equal ("1", Stage._uiManager._ballCountText.text);
		Assert.Equal (StageMode._startPos.y, BallPos.y);
		Assert.False (Game._isIgnoreDie);
		Assert.True (Game._isCanPutting);
		// ADLIFE stays hidden in stage mode even with PLAY_COUNT_FOR_FLOW 1, which shows it in
		// endless mode.
		Assert.False (Shown (E.UITYPE.ADLIFE));

		Play ("miss");
		Assert.True (Shown (E.POPUP_TYPE.AD_GOD));
		Assert.False (Stage._uiManager._resultViewObj.activeSelf);

		Play ("giveup");
		Assert.Equal ("Failed", Stage._uiManager._resultTitleText.text);
		Assert.False (Shown (E.POPUP_TYPE.AD_GOD));
		Assert.Equal (1, LabelManager._instance._deathCountForRate);
	}

	[Fact]
	public void StageWindFollowsTheStoredValues () {
		// Stage 0's holes read their wind from stored values: calm on the first, right at 50 on
		// the second and left at 75 on the third.
		Play ("select 0", "stage");
		Assert.False (Stage._isWindy);

		Play ("in");
		Assert.True (Stage._isWindy);
		Assert.Equal (E.WIND_DIRECTION_TYPE.RIGHT, Stage._windDirectionType);
		Assert.Equal (50f, Stage._windForce);
		Assert.Equal ("TRUE", PlayerPrefs.GetString ("WIND_TUTORIAL"));

		Play ("in");
		Assert.Equal (E.WIND_DIRECTION_TYPE.LEFT, Stage._windDirectionType);
		Assert.Equal (75f, Stage._windForce);
	}

	[Fact]
	public void TheStageHoleIsTheCurrentHolesLayout () {
		Play ("select 0", "stage", "in");

		// On the second hole the hole is layout 3's; after the 20 slide its x is about 6.
		AssertNear (6f, StageMode.GetHolePos ().x);
		Assert.Equal (Stage._groundInfos [3]._holePos.position.y, StageMode.GetHolePos ().y);
		Assert.Same (Stage._groundInfos [3]._holeSizePos, StageMode.GetHoleSizeTr ());
	}

	[Fact]
	public void TheStageResultIsSavedAndRestored () {
		// A result after a clear saves STAGEMODE_GO_RESULT and STAGEMODE_CLEAR as TRUE and
		// rebuilds the last layout, 5, at local x 0 with the ball collider off; the failed stage 1
		// saves FALSE and last field index 4.
		Play ("select 0", "stage", "in", "in", "in", "result");

		Assert.Equal ("TRUE", PlayerPrefs.GetString ("STAGEMODE_GO_RESULT"));
		Assert.Equal ("TRUE", PlayerPrefs.GetString ("STAGEMODE_CLEAR"));
		Assert.Equal (5, Stage._curFieldIndex);
		Assert.Equal (0f, Stage._groundInfos [5].transform.localPosition.x);
		Assert.False (Stage._ballManager._ballCollider.enabled);

		Play ("select 1", "stage", "miss", "miss", "giveup", "result");
		Assert.Equal ("FALSE", PlayerPrefs.GetString ("STAGEMODE_CLEAR"));
		Assert.Equal (4, PlayerPrefs.GetInt ("STAGEMODE_LAST_FIELD_INDEX"));
	}

	[Fact]
	public void SetWindMapsEachStoredValue () {
		Play ("select 0", "stage");
		// SetWind is private, so it is called by reflection: 0 is calm, 1 to 3 blow right at 50,
		// 75 and 100, 4 to 6 blow left at the same forces, and 7 gives 100 too.
		System.Reflection.MethodInfo _setWind = typeof (StageModeManager).GetMethod ("SetWind", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
		float[] _forces = { 0f, 50f, 75f, 100f, 50f, 75f, 100f };
		for (int i = 0; i < _forces.Length; i++) {
			_setWind.Invoke (StageMode, new object[] { i });
			Assert.Equal (_forces [i], Stage._windForce);
			Assert.Equal (i > 0, Stage._isWindy);
			if (i > 0) {
				Assert.Equal (i <= 3 ? E.WIND_DIRECTION_TYPE.RIGHT : E.WIND_DIRECTION_TYPE.LEFT, Stage._windDirectionType);
			}
		}
		_setWind.Invoke (StageMode, new object[] { 7 });
		Assert.Equal (100f, Stage._windForce);
	}

	[Fact]
	public void OneMissIsCountedOnce () {
		Play ("select 0", "stage");
		// A game-over check already running alongside the miss must not take a second ball: 3
		// becomes 2, not 1.
		Game.StartCoroutine (StageMode.CoGameOverCheck (0f));
		Play ("miss");
		Assert.Equal (2, StageMode._curBall);
	}

	[Fact]
	public void TheRewardComesOnTheFirstClearOnly () {
		// A second clear of stage 0 adds no coins, leaves the reward text empty, keeps the reward
		// popup closed and leaves the medal at 1.
		Play ("select 0", "stage", "in", "in", "in");
		Play ("select 0", "stage", "in", "in", "in");
		Assert.Equal (50, PlayerPrefs.GetInt ("COIN"));
		Assert.Equal (string.Empty, StageMode._rewardValue);
		Assert.False (Shown (E.POPUP_TYPE.STAGEMODE_REWARD));
		Assert.Equal (1, DataIOUtil.GetMedal ());

		// Stage 1 rewards costume 2: COSTUME_2 is saved as TRUE and the reward image is that
		// costume's thumbnail.
		Play ("select 1", "stage", "in", "in");
		Assert.Equal ("Stage Hat", StageMode._rewardValue);
		Assert.Equal ("TRUE", PlayerPrefs.GetString ("COSTUME_2"));
		Assert.Same (DontDestroyManager.instance._imageContainerManager._costumeTumbSprites [2], StageMode._costumeRewardImage.sprite);

		// Stage 2 needs 12 balls to start, and its clear shows no reward popup.
		PlayerPrefs.SetInt ("BALL", 12);
		Play ("select 2", "stage", "in", "in", "in", "in");
		Assert.True (StageMode._isSuccess);
		Assert.False (Shown (E.POPUP_TYPE.STAGEMODE_REWARD));
	}

	[Fact]
	public void TheMedalIsHeldBackByTheStarValueOrTheSecondChance () {
		// A clear after two misses on stage 0 keeps medal 0 and a FALSE perfect value, and a clear
		// of stage 1 after the second chance also keeps medal 0.
		Play ("select 0", "stage", "miss", "miss", "in", "in", "in");
		Assert.True (StageMode._isSuccess);
		Assert.Equal (0, DataIOUtil.GetMedal ());
		Assert.Equal ("FALSE", DataIOUtil.GetCurStageClearPerfectValue ());

		Play ("select 1", "stage", "miss", "miss");
		Assert.True (Shown (E.POPUP_TYPE.AD_GOD));
		// The second chance gives balls back and play goes on.
		StageMode._curBall = StageMode._adGodBallValue;
		Game._isCanPutting = true;
		Play ("in", "in");
		Assert.True (StageMode._isSuccess);
		Assert.Equal (0, DataIOUtil.GetMedal ());
	}

	[Fact]
	public void TooFewBallsOpensTheNeedBallPopup () {
		// With fewer than 12 balls, selecting stage 2 opens NEEDBALL with "Need 12" instead of
		// READY; with BALL at 12 it opens READY.
		Play ("select 2");
		Assert.True (SelectShown (E.POPUP_TYPE.STAGEMODE_NEEDBALL));
		Assert.False (SelectShown (E.POPUP_TYPE.STAGEMODE_READY));
		Assert.Equal ("Need 12", Select._needBallInNeedBallPopupText.text);

		PlayerPrefs.SetInt ("BALL", 12);
		Play ("select 2");
		Assert.True (SelectShown (E.POPUP_TYPE.STAGEMODE_READY));
	}

	[Fact]
	public void TheMissionMarkersShowTheStagesMedal () {
		// No marker shows before a play, the fail marker after a clear with misses, and the
		// complete marker after a clear without; stage 1, not played, shows neither.
		Play ("select 0");
		Assert.False (Select._missionCompleteObj.activeSelf);
		Assert.False (Select._missionFailObj.activeSelf);

		Play ("stage", "miss", "miss", "in", "in", "in", "select 0");
		Assert.True (Select._missionFailObj.activeSelf);
		Assert.False (Select._missionCompleteObj.activeSelf);

		Play ("stage", "in", "in", "in", "select 0");
		Assert.True (Select._missionCompleteObj.activeSelf);
		Assert.False (Select._missionFailObj.activeSelf);

		Play ("select 1");
		Assert.False (Select._missionCompleteObj.activeSelf);
		Assert.False (Select._missionFailObj.activeSelf);
	}
}
