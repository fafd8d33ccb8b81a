using UnityEngine;

/// <summary>
/// The dwarf that walks along the practice button. It sits on its own object.
/// </summary>
public class PracticeButtonDwarfManager : MonoBehaviour {

	public static PracticeButtonDwarfManager _instance;

	Vector3 _startPos;

	void Awake () {
		_instance = this;
		_startPos = transform.localPosition;
	}

	/// <summary>
	/// Puts the dwarf back at its start.
	/// </summary>
	public void Reset () {
		transform.localPosition = _startPos;
	}
}
