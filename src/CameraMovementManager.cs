using UnityEngine;

/// <summary>
/// While _isCameraMove is set, the camera follows the flying ball.
/// </summary>
public class CameraMovementManager : MonoBehaviour {

	[HideInInspector]
	public bool _isCameraMove;
}
