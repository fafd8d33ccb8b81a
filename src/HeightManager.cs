using UnityEngine;

/// <summary>
/// The marker that follows the ball's height while it flies.
/// </summary>
public class HeightManager : MonoBehaviour {

	public GameObject _heightMarkerObj;

	public void CheckStop () {
		_heightMarkerObj.SetActive (false);
	}
}
