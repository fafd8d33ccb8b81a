using UnityEngine;

/// <summary>
/// The clouds drift with the wind: speed 0 to 3, negative toward the left.
/// </summary>
public class CloudManager : MonoBehaviour {

	public Transform[] _cloudTrs;
	public Animator _windAnimator;

	[HideInInspector]
	public int _cloudSpeed;

	public void SetCloudSpeed (int _power, E.WIND_DIRECTION_TYPE _directionType) {
		_cloudSpeed = _directionType == E.WIND_DIRECTION_TYPE.LEFT ? -_power : _power;
		SetWindAnimation ();
	}

	/// <summary>
	/// Lays the clouds out again, evenly spaced from the group's origin.
	/// </summary>
	public void InitCloud () {
		for (int i = 0; i < _cloudTrs.Length; i++) {
			_cloudTrs [i].localPosition = new Vector3 (i * 4f, 0f, 0f);
		}
	}

	public void SetWindAnimation () {
		_windAnimator.Play ("Wind" + _cloudSpeed, -1, 0f);
	}
}
