/*
 * Drives the endless mode through Program's events ("endless" starts a run, "in" moves play to the
 * next hole, "retry", "jump", "practice" and "result") and checks the StageManager and GameManager
 * state left behind. Saved values set before an event (CurStage, HIGH_SCORE, PLAY_COUNT, EXPERT,
 * PLAY_COUNT_FOR_FLOW) choose the table row, the restart point and the offers shown. The base
 * class clears them and seeds Random with 1 before each test, so the shuffled layouts checked here
 * repeat from run to run.
 */
using UnityEngine;
using System.Collections.Generic;
using Xunit;

public class EndlessTests : GameTest {

	/// <summary>
	/// Position of a layout's start marker: the ball's parent sits on it at the start of a run, and
	/// the ball sits 0.5 above it after a hole, a retry or a practice setup.
	/// </summary>
	static Vector3 Tee (int _layout) {
		return Stage._groundInfos [_layout]._startPos.position;
	}

	[Fact]
	public void StartingARunPlaysLayoutZeroWithTheNextLayoutReady () {
		Play ("endless");

		// The first "endless" clears _isFirstStart, which is why tests that need a later start
		// play "endless" twice.
		Assert.False (GameManager._isFirstStart);
		Assert.Equal (0, Stage._curFieldIndex);
		Assert.Equal (1, Stage._curStage);
		// Two layouts are on the field: the one in play at x 0 and the prepared next one 20 to its
		// right.
		GroundInfo[] _field = Program.OnField ();
		Assert.Equal (2, _field.Length);
		Assert.Equal (0, _field [0]._groundNum);
		AssertNear (20f, _field [1].transform.position.x);
		Assert.Equal (Tee (0).y, Stage._ballManager.transform.parent.position.y);
		Assert.True (Game._isCanPutting);
		Assert.False (Shown (E.UITYPE.LIFE));
	}

	[Fact]
	public void TheNextHoleSlidesTheFieldAndPreparesANewLayout () {
		PlayerPrefs.SetInt ("PLAY_COUNT_FOR_FLOW", 1);
		Play ("endless");
		int _next = Program.OnField () [1]._groundNum;

		Play ("in");

		// Each hole slides the whole field 20 to the left, which brings the prepared layout to x
		// 0; a new layout different from it is then laid at 20.
		AssertNear (-20f, Stage._fieldObj.transform.position.x);
		Assert.Equal (_next, Stage._curFieldIndex);
		Assert.Equal (2, Stage._curStage);
		GroundInfo[] _field = Program.OnField ();
		Assert.Equal (2, _field.Length);
		Assert.Equal (_next, _field [0]._groundNum);
		AssertNear (20f, _field [1].transform.position.x);
		Assert.NotEqual (_next, _field [1]._groundNum);
		Assert.Equal (Tee (_next).y + 0.5f, BallPos.y);
		Assert.Equal (1f, Stage._playerMaterial.color.a);
		Assert.Equal (1f, Stage._cloudMaterial1.color.a);
		Assert.True (Game._isCanPutting);
		// PLAY_COUNT_FOR_FLOW of 1 lets the ad-life offer show here; the last test covers the
		// other conditions.
		Assert.True (Shown (E.UITYPE.ADLIFE));
	}

	[Fact]
	public void AWindyHoleSetsForceDirectionCloudsAndTheTutorialOnce () {
		PlayerPrefs.SetInt ("CurStage", 31);
		Play ("endless");
		Assert.True (Stage._isWindy);

		// Force comes in steps of 25: 50 gives power 1 and 75 gives 2, so a 75 wind blowing left
		// moves the clouds at -2 and the particles emit 20.
		int _power = (int)Stage._windForce / 25 - 1;
		Assert.Equal (Stage._windDirectionType == E.WIND_DIRECTION_TYPE.LEFT ? -_power : _power, Stage._cloudManager._cloudSpeed);
		Assert.Equal (_power * 10f, Stage._particleManager._windParticle.emissionRate);
		// The tutorial shows on the first windy hole and saves WIND_TUTORIAL, so once hidden it
		// stays hidden on later windy holes.
		Assert.True (Stage._windTutorialManager._tutorialObj.activeSelf);
		Assert.Equal ("TRUE", PlayerPrefs.GetString ("WIND_TUTORIAL"));
		// WindCheck turns the wind collider on only on a windy hole, as the calm case at the end
		// shows; SetOffWindCollider turns it off again.
		Stage.WindCheck ();
		Assert.True (Stage._windCollider.enabled);
		Stage.SetOffWindCollider ();
		Assert.False (Stage._windCollider.enabled);

		Stage._windTutorialManager._tutorialObj.SetActive (false);
		Play ("in", "in");
		Assert.True (Stage._isWindy);
		Assert.False (Stage._windTutorialManager._tutorialObj.activeSelf);

		// CurStage 0 gives a calm row, where the force is reset to 0.
		PlayerPrefs.SetInt ("CurStage", 0);
		Play ("endless");
		Assert.False (Stage._isWindy);
		Assert.Equal (0f, Stage._windForce);
		Stage.WindCheck ();
		Assert.False (Stage._windCollider.enabled);
	}

	[Fact]
	public void RetryPutsTheBallBackOnItsStart () {
		Play ("endless");
		// The ball is moved, given speed and blocked from putting so that the retry has each of
		// these to undo.
		Stage._ballManager.transform.position = new Vector3 (3f, -5f, 0f);
		Stage._ballManager._ballRigidbody.velocity = new Vector2 (4f, 1f);
		Game._isCanPutting = false;

		Play ("retry");

		Assert.Equal (Tee (0).x, BallPos.x);
		Assert.Equal (Tee (0).y + 0.5f, BallPos.y);
		Assert.Equal (0f, Stage._ballManager._ballRigidbody.velocity.x);
		Assert.True (Stage._ballManager._ballCollider.enabled);
		Assert.True (Game._isCanPutting);
	}

	[Fact]
	public void JumpModeRestartsNearTheHighScoreOnOneLayout () {
		// HIGH_SCORE 47 leads to score 30 and stage 31, and 200 below leads to 190 and 71; both
		// fit the high score rounded down to a ten, minus ten, with the stage one past it.
		PlayerPrefs.SetInt ("HIGH_SCORE", 47);
		// Two starts make this a later start, which begins on a shuffled layout other than 0.
		Play ("endless", "endless");
		int _before = Stage._curFieldIndex;
		Assert.NotEqual (0, _before);

		Play ("jump");

		Assert.Equal (30, Game._score);
		Assert.Equal (31, Stage._curStage);
		GroundInfo[] _field = Program.OnField ();
		Assert.Equal (2, _field.Length);
		Assert.Equal (Stage._curFieldIndex, _field [0]._groundNum);
		AssertNear (0f, _field [0].transform.position.x);
		AssertNear (20f, _field [1].transform.position.x);
	}

	[Fact]
	public void DistanceCheckIsFalseOnlyNearAndAboveTheHole () {
		Play ("endless");
		Vector3 _hole = Stage._groundInfos [0]._holePos.position;

		Assert.Equal (_hole, Stage.GetHolePos ());
		// From the hole, one up and one right gives false, while one below or three to the left
		// gives true, so false marks a ball close to the hole and not under it.
		Assert.False (Stage.DistanceCheck (_hole + new Vector3 (1f, 1f, 0f)));
		Assert.True (Stage.DistanceCheck (_hole + new Vector3 (0f, -1f, 0f)));
		Assert.True (Stage.DistanceCheck (_hole + new Vector3 (-3f, 0f, 0f)));
	}

	[Fact]
	public void PracticeModeSetsUpAPracticeShot () {
		Play ("endless", "practice");

		Assert.True (Stage._isPracticeMode);
		Assert.True (Game._isPlaying);
		Assert.Equal ("Counting", Stage._uiManager._practiceCountingAnimator.state);
		Assert.True (Shown (E.UITYPE.EVERYPLAY_PRACTICE));
		Assert.False (Stage._uiManager._practiceTextObj.activeSelf);
		Assert.Equal (Tee (0).y + 0.5f, BallPos.y);
		Assert.True (Game._isCanPutting);

		// With NEW_FIRST_PRACTICE set to TRUE the counting state is not set, and the flag is saved
		// back as FALSE.
		PlayerPrefs.SetString ("NEW_FIRST_PRACTICE", "TRUE");
		Play ("endless", "practice");
		Assert.Null (Stage._uiManager._practiceCountingAnimator.state);
		Assert.Equal ("FALSE", PlayerPrefs.GetString ("NEW_FIRST_PRACTICE"));
	}

	[Fact]
	public void TheResultViewRestoresTheLastHoleAndScore () {
		// The result view restores layout 4 and score 12: the player stands on that layout's
		// start, the ball collider is off, and the new-best label shows only while the score is
		// not below HIGH_SCORE, so 20 hides it.
		PlayerPrefs.SetInt ("LAST_FIELD_INDEX", 4);
		PlayerPrefs.SetInt ("LAST_SCORE", 12);
		PlayerPrefs.SetInt ("HIGH_SCORE", 12);
		Play ("endless", "result");

		Assert.Equal (12, Game._score);
		Assert.Equal ("12", Stage._uiManager._scoreText.text);
		Assert.True (Stage._groundInfos [4].gameObject.activeSelf);
		Assert.Equal (Tee (4).y, Stage._playerObj.transform.position.y);
		Assert.False (Stage._ballManager._ballCollider.enabled);
		Assert.True (Shown (E.UITYPE.NEWBESTLABEL));
		Assert.True (Shown (E.UITYPE.PERFECT_SCORE));

		PlayerPrefs.SetInt ("HIGH_SCORE", 20);
		Play ("endless", "result");
		Assert.False (Shown (E.UITYPE.NEWBESTLABEL));
	}

	[Fact]
	public void LevelAndWindBandsFollowTheTableRow () {
		// Row 0 names level 0 alone and no wind: every hole is calm.
		Play ("endless");
		for (int i = 0; i < 3; i++) {
			Play ("in");
			Assert.Equal (0, Level (Stage._curFieldIndex));
			Assert.False (Stage._isWindy);
		}

		// Row 2: levels 1 to 3 and wind bands 0/30/20, so never the weak wind.
		PlayerPrefs.SetInt ("CurStage", 16);
		Play ("endless");
		List<float> _forces = new List<float> ();
		// Twelve holes with seed 1 are enough to draw the 75 band at least once.
		for (int i = 0; i < 12; i++) {
			Play ("in");
			Assert.InRange (Level (Stage._curFieldIndex), 1, 3);
			_forces.Add (Stage._windForce);
		}
		Assert.DoesNotContain (50f, _forces);
		Assert.Contains (75f, _forces);
	}

	[Fact]
	public void PassingStageMaximumStepsToTheNextRow () {
		// CurStage 4 stays under the row maximum of 5; CurStage 5 reaches it, and the next row's
		// maximum, 15, is used.
		PlayerPrefs.SetInt ("CurStage", 4);
		Play ("endless");
		Assert.Equal (5, Private<int> (Stage, "_stageMaximum"));

		PlayerPrefs.SetInt ("CurStage", 5);
		Play ("endless");
		Assert.Equal (15, Private<int> (Stage, "_stageMaximum"));
	}

	[Fact]
	public void ExpertTablesByExpertOrPlayCount () {
		// EXPERT TRUE, or PLAY_COUNT above 5, gives a first row with maximum 10 instead of 5;
		// PLAY_COUNT 5 alone does not.
		PlayerPrefs.SetString ("EXPERT", "TRUE");
		Play ("endless");
		Assert.Equal (10, Private<int> (Stage, "_stageMaximum"));

		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("PLAY_COUNT", 6);
		Play ("endless");
		Assert.Equal (10, Private<int> (Stage, "_stageMaximum"));

		PlayerPrefs.SetInt ("PLAY_COUNT", 5);
		Play ("endless");
		Assert.Equal (5, Private<int> (Stage, "_stageMaximum"));
	}

	[Fact]
	public void JumpModeWrapsToItsLoopGroup () {
		// Each hole adds one stage, so 71 plus four holes is 75, past 74, giving the group up to
		// 79; five more make 80, past 79, and play wraps back to 71 with maximum 74.
		PlayerPrefs.SetInt ("HIGH_SCORE", 200);
		Play ("endless", "jump");
		Assert.Equal (190, Game._score);
		Assert.Equal (71, Stage._curStage);
		Assert.Equal (74, Private<int> (Stage, "_stageMaximum"));

		for (int i = 0; i < 4; i++) {
			Play ("in");
		}
		Assert.Equal (79, Private<int> (Stage, "_stageMaximum"));
		for (int i = 0; i < 5; i++) {
			Play ("in");
		}
		Assert.Equal (71, Stage._curStage);
		Assert.Equal (74, Private<int> (Stage, "_stageMaximum"));
	}

	[Fact]
	public void ALaterStartPlaysTheHeadOfTheShuffledLevelZeroList () {
		Play ("endless", "endless");

		// _globalFieldList holds one shuffled list per level; a later start plays the first entry
		// of the level-0 list and shows the life UI.
		List<GroundInfo>[] _levels = Private<List<GroundInfo>[]> (Stage, "_globalFieldList");
		Assert.Equal (_levels [0] [0]._groundNum, Stage._curFieldIndex);
		Assert.NotEqual (0, Stage._curFieldIndex);
		Assert.True (Shown (E.UITYPE.LIFE));
	}

	[Fact]
	public void TheAdLifeOfferNeedsNoLifeNoAdLifeAndAPlay () {
		// The offer stays hidden when a life is left, when the ad life was used, or when
		// PLAY_COUNT_FOR_FLOW is 0; only with none of these does a retry show it.
		PlayerPrefs.SetInt ("PLAY_COUNT_FOR_FLOW", 1);
		Play ("endless");
		Game._life = 1;
		Play ("in");
		Assert.False (Shown (E.UITYPE.ADLIFE));

		Play ("endless");
		Game._isAdLifeUse = true;
		Play ("in", "retry");
		Assert.False (Shown (E.UITYPE.ADLIFE));

		PlayerPrefs.SetInt ("PLAY_COUNT_FOR_FLOW", 0);
		Play ("endless", "in", "retry");
		Assert.False (Shown (E.UITYPE.ADLIFE));

		PlayerPrefs.SetInt ("PLAY_COUNT_FOR_FLOW", 1);
		Play ("endless", "retry");
		Assert.True (Shown (E.UITYPE.ADLIFE));
	}
}
