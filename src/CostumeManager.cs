using UnityEngine;

/// <summary>
/// The worn costume's materials.
/// </summary>
public class CostumeManager : MonoBehaviour {

	public static CostumeManager _instance;

	public Material _cloudMaterial1;

	void Awake () {
		_instance = this;
	}
}
