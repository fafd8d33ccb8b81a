using UnityEngine;

/// <summary>
/// Shared images: one costume thumbnail per row of the costume table.
/// </summary>
public class ImageContainerManager : MonoBehaviour {

	public Sprite[] _costumeTumbSprites;
}
