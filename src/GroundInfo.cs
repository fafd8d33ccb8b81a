using UnityEngine;

/// <summary>
/// One hole layout: row _groundNum of the field table.
/// </summary>
public class GroundInfo : MonoBehaviour {

	public int _groundNum;
	public Transform _startPos;
	public Transform _holePos;
	public Transform _holeSizePos;
}
