using UnityEngine;

/// <summary>
/// Costume ownership, saved as COSTUME_id "TRUE".
/// </summary>
public class StoreManager : MonoBehaviour {

	public static StoreManager _instance;

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Makes the costume owned. No purchase is involved.
	/// </summary>
	public void RestoreCostume (int _costumeId) {
		PlayerPrefs.SetString ("COSTUME_" + _costumeId, "TRUE");
	}
}
