using UnityEngine;

/// <summary>
/// Unlocks the costumes that the costume table gives for reaching a condition.
/// </summary>
public class ConditionCostumeManager : MonoBehaviour {

	public static ConditionCostumeManager _instance;

	[HideInInspector]
	public int _perfectOneRoundCount;

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Unlocks each costume whose condition is this type and whose condition value _value reaches.
	/// </summary>
	public void CheckCostumeCondition (E.COSTUME_UNLOCK_CONDITION_TYPE _type, int _value) {
		for (int i = 0; i < GLManager.costumeDataTableList.Count; i++) {
			if (GLManager.costumeDataTableList [i] ["costume_condition_type"].ToString ().Equals (_type.ToString ())
				&& _value >= int.Parse (GLManager.costumeDataTableList [i] ["costume_condition_value"].ToString ())) {
				StoreManager._instance.RestoreCostume (i);
			}
		}
	}
}
