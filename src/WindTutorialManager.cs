using UnityEngine;

public class WindTutorialManager : MonoBehaviour {

	public GameObject _tutorialObj;

	/// <summary>
	/// Shows the wind tutorial and saves that it was seen.
	/// </summary>
	public void WindTutorial () {
		_tutorialObj.SetActive (true);
		PlayerPrefs.SetString ("WIND_TUTORIAL", "TRUE");
	}
}
