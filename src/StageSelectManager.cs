/*
 * Handles a stage tap on the selection screen. It remembers the chosen stage, then opens either a
 * popup saying more balls are needed or a ready popup with the stage's mission state and goal.
 */
using UnityEngine;
using UnityEngine.UI;

public class StageSelectManager : MonoBehaviour {

	//싱글톤 객체를 선언합니다.
	public static StageSelectManager _instance;
    
	public GameObject _missionFailObj;
	public GameObject _missionCompleteObj;
    public Text _stageNumText;
    public Text _missionText;
    public Text _needBallText;
    public Text _stageNumInNeedBallPopupText;
    public Text _needBallInNeedBallPopupText;

	[HideInInspector]
	public int _readyStage;

	void Awake () {
		_instance = this;
	}

	public void StageSelect (int _stageId) {
		// The cost is read with the parameterless GetCurStageBall, while the mission text below
		// uses the overloads that take _stageId.
		_readyStage = _stageId;
        int _needBall = DataIOUtil.GetCurStageBall();
        int _ball = DataIOUtil.GetBall();

        // Blocks the stage only when the player has fewer balls than it costs; an equal count is
        // enough.
        if (_ball < _needBall)
        {
            _stageNumInNeedBallPopupText.text = string.Format("# {0}", _stageId + 1);
            _needBallInNeedBallPopupText.text = string.Format("Need {0}", _needBall);
            StageUIManager._instance.OpenPopup(E.POPUP_TYPE.STAGEMODE_NEEDBALL);
        }
        else
        {
			// A stage never cleared has neither perfect value and shows neither mission marker.
			switch (DataIOUtil.GetCurStageClearPerfectValue (_stageId)) {
			case "TRUE":
				_missionCompleteObj.SetActive (true);
				_missionFailObj.SetActive (false);
				break;
			case "FALSE":
				_missionCompleteObj.SetActive (false);
				_missionFailObj.SetActive (true);
				break;
			default:
				_missionCompleteObj.SetActive (false);
				_missionFailObj.SetActive (false);
				break;
			}
			// Shows the stage number 1-based, so id 0 is displayed as "# 1".
			_stageNumText.text = string.Format ("# {0}", _stageId + 1);
            // The allowed misses are the stage's balls minus its star value; a stage with 5 balls
            // and star value 3 reads "Clear under 2 misses".
            int _missionValue = DataIOUtil.GetCurStageBall(_stageId) - DataIOUtil.GetCurStarValue(_stageId);
            _missionText.text = string.Format("Clear under <color=#1ABC9CFF>{0}</color> misses", _missionValue);
            _needBallText.text = string.Format("-{0}", _needBall); 
            StageUIManager._instance.OpenPopup(E.POPUP_TYPE.STAGEMODE_READY);
        }
	}

	void OnDestroy () {
		_instance = null;
	}
}
