using UnityEngine;

/// <summary>
/// Counts deaths toward the rate-us and buy-a-costume labels.
/// </summary>
public class LabelManager : MonoBehaviour {

	public static LabelManager _instance;

	[HideInInspector]
	public int _deathCountForRate;
	[HideInInspector]
	public int _deathCountForBuyCostume;

	void Awake () {
		_instance = this;
	}
}
