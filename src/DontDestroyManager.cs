using UnityEngine;

/// <summary>
/// Holds what lives across scenes.
/// </summary>
public class DontDestroyManager : MonoBehaviour {

	public static DontDestroyManager instance;

	public ImageContainerManager _imageContainerManager;

	void Awake () {
		instance = this;
	}
}
