using UnityEngine;

/// <summary>
/// Two groups of trail points of the same length: group 1 draws the shot in flight, group 2 keeps
/// the last shot's trail as a faded guide.
/// </summary>
public class TrajectoryManager : MonoBehaviour {

	public static TrajectoryManager _instance;

	public PointInfo[] _pointGroup1;
	public PointInfo[] _pointGroup2;

	Color _guideColor = new Color (1f, 1f, 1f, 0.4f);

	void Awake () {
		_instance = this;
	}

	/// <summary>
	/// Readies the points for the next shot: the last shot's trail, if any, becomes the guide and
	/// group 1 is hidden for the new trail.
	/// </summary>
	public void SetPointGroup () {
		PointInfo[] _lastTrail = _pointGroup1;
		_pointGroup1 = _pointGroup2;
		_pointGroup2 = _lastTrail;
		for (int i = 0; i < _pointGroup1.Length; i++) {
			_pointGroup1 [i].gameObject.SetActive (false);
			_pointGroup1 [i]._pointSprite.color = Color.white;
			_pointGroup2 [i]._pointSprite.color = _guideColor;
		}
	}

	public void ResetPoint () {
		for (int i = 0; i < _pointGroup1.Length; i++) {
			_pointGroup1 [i].gameObject.SetActive (false);
			_pointGroup2 [i].gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// A practice shot has no guide: every point is hidden and drawn white again.
	/// </summary>
	public void SetPracticePoint () {
		ResetPoint ();
		for (int i = 0; i < _pointGroup1.Length; i++) {
			_pointGroup1 [i]._pointSprite.color = Color.white;
			_pointGroup2 [i]._pointSprite.color = Color.white;
		}
	}
}
