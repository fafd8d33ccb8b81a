using UnityEngine;

/// <summary>
/// Captures the screen for the result view.
/// </summary>
public class Snapshot : MonoBehaviour {

	[HideInInspector]
	public Texture2D _snapShotTexture;

	public void SetSnapShot () {
		_snapShotTexture = ScreenCapture.CaptureScreenshotAsTexture ();
	}
}
