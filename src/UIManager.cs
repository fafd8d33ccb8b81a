/*
 * Sets the game screen's texts, objects and animations from state read at call time from the
 * GameManager and StageModeManager singletons, so those must exist before any setter runs. UI
 * objects and popups are found by casting the enum value to an index, so each array must be at
 * least as long as its enum; a shorter array throws on the missing entries.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game screen's UI: one object per E.UITYPE and per E.POPUP_TYPE, in the enums' order.
/// </summary>
public class UIManager : MonoBehaviour {

	public GameObject[] _uiObjs;
	public GameObject[] _popupObjs;

	public Text _scoreText;
	public Text _ballCountText;

	public GameObject _resultViewObj;
	public Text _resultTitleText;
	public Text _resultRewardText;

	public Animator _coinAnimator;
	public Animator _labelAnimator1;
	public Animator _labelAnimator2;
	public Animator _practiceCountingAnimator;
	public Animator _uiAnimator;
	public Image _uiBackgroundImage;
	public GameObject _practiceTextObj;

	public void SetActive (E.UITYPE _type, bool _isActive) {
		_uiObjs [(int)_type].SetActive (_isActive);
	}

	public void OpenPopup (E.POPUP_TYPE _type) {
		_popupObjs [(int)_type].SetActive (true);
	}

	/// <summary>
	/// The score is read from GameManager when called, so the text shows only the value at the last
	/// call.
	/// </summary>
	public void SetScoreText () {
		_scoreText.text = GameManager._instance._score.ToString ();
	}

	public void SetBallCountUI () {
		_ballCountText.text = StageModeManager._instance._curBall.ToString ();
	}

	public void SetResultViewForStageMode () {
		_resultViewObj.SetActive (true);
		// The reward text is copied as it stands, so it is empty when StageModeManager left it
		// empty, as after a repeat clear.
		_resultTitleText.text = StageModeManager._instance._isSuccess ? "Clear!" : "Failed";
		_resultRewardText.text = StageModeManager._instance._rewardValue;
	}

	public void PlayPracticeCountingAnim () {
		_practiceCountingAnimator.Play ("Counting", -1, 0f);
	}

	/// <summary>
	/// The state name is the enum member's name, so renaming a member needs the animator state
	/// renamed too; time 0 restarts the state from its beginning.
	/// </summary>
	public void PlayUIAnimation (E.UI_ANIM_TYPE _type) {
		_uiAnimator.Play (_type.ToString (), -1, 0f);
	}
}
