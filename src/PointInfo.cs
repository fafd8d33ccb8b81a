using UnityEngine;

/// <summary>
/// One point of a shot's trail.
/// </summary>
public class PointInfo : MonoBehaviour {

	public SpriteRenderer _pointSprite;
}
