using UnityEngine;

/// <summary>
/// The stage select screen's popups, one object per E.POPUP_TYPE in the enum's order.
/// </summary>
public class StageUIManager : MonoBehaviour {

	public static StageUIManager _instance;

	public GameObject[] _popupObjs;

	void Awake () {
		_instance = this;
	}

	public void OpenPopup (E.POPUP_TYPE _type) {
		_popupObjs [(int)_type].SetActive (true);
	}
}
