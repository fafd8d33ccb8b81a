using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stage mode's data: the stage-mode table's row of the current stage (the one chosen on the stage
/// select screen) or of a given stage, and the player's saved progress. Clear and perfect values
/// are "TRUE"/"FALSE" per stage; a stage never cleared has neither.
/// </summary>
public static class DataIOUtil {

	static int CurStage () {
		return StageSelectManager._instance._readyStage;
	}

	static Dictionary<string, object> StageRow (int _stageId) {
		return GLManager.stageModeDataTableList [_stageId];
	}

	static int StageValue (int _stageId, string _column) {
		return int.Parse (StageRow (_stageId) [_column].ToString ());
	}

	// Lists within a cell are separated by '|'.
	static int[] StageList (string _column) {
		return System.Array.ConvertAll (StageRow (CurStage ()) [_column].ToString ().Split ('|'), int.Parse);
	}

	public static int[] GetCurFields () {
		return StageList ("stage_fields");
	}

	public static int[] GetCurStageWinds () {
		return StageList ("stage_winds");
	}

	public static int GetCurStageBall () {
		return GetCurStageBall (CurStage ());
	}

	public static int GetCurStageBall (int _stageId) {
		return StageValue (_stageId, "stage_ball");
	}

	public static int GetCurStarValue () {
		return GetCurStarValue (CurStage ());
	}

	public static int GetCurStarValue (int _stageId) {
		return StageValue (_stageId, "stage_star");
	}

	public static int GetCurRewardType () {
		return StageValue (CurStage (), "stage_reward_type");
	}

	public static int GetCurRewardValue () {
		return StageValue (CurStage (), "stage_reward_value");
	}

	public static string GetCostumeName (int _costumeId) {
		return GLManager.costumeDataTableList [_costumeId] ["costume_name"].ToString ();
	}

	/// <summary>
	/// The player's ball stock; a new player has 10.
	/// </summary>
	public static int GetBall () {
		return PlayerPrefs.GetInt ("BALL", 10);
	}

	public static int GetMedal () {
		return PlayerPrefs.GetInt (E.STAGEMODE_SAVE_DATA_TYPE.MEDAL.ToString (), 0);
	}

	public static void SetStageModeData (E.STAGEMODE_SAVE_DATA_TYPE _type, int _value) {
		PlayerPrefs.SetInt (_type.ToString (), _value);
	}

	public static string GetCurStageClearValue () {
		return PlayerPrefs.GetString ("STAGE_CLEAR_" + CurStage ());
	}

	/// <summary>
	/// Marks the current stage cleared; a stage cleared without the medal reads "FALSE" for perfect.
	/// </summary>
	public static void SetStageClear () {
		PlayerPrefs.SetString ("STAGE_CLEAR_" + CurStage (), "TRUE");
		if (!GetCurStageClearPerfectValue ().Equals ("TRUE")) {
			PlayerPrefs.SetString ("STAGE_PERFECT_" + CurStage (), "FALSE");
		}
	}

	public static string GetCurStageClearPerfectValue () {
		return GetCurStageClearPerfectValue (CurStage ());
	}

	public static string GetCurStageClearPerfectValue (int _stageId) {
		return PlayerPrefs.GetString ("STAGE_PERFECT_" + _stageId);
	}

	public static void SetStageClearPerfect () {
		PlayerPrefs.SetString ("STAGE_PERFECT_" + CurStage (), "TRUE");
	}
}
