using UnityEngine;

/// <summary>
/// One clip per E.SFXTYPE in the enum's order, and the looping waterfall sound.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager _instance;

	public AudioSource _sfxSource;
	public AudioClip[] _sfxClips;
	public AudioSource _waterfallSource;

	[HideInInspector]
	public int _gameoverCount;

	void Awake () {
		_instance = this;
	}

	public void PlaySFX (E.SFXTYPE _type) {
		_sfxSource.PlayOneShot (_sfxClips [(int)_type]);
	}

	public void SetWaterfallSound (bool _isOn) {
		if (_isOn && !_waterfallSource.isPlaying) {
			_waterfallSource.Play ();
		} else if (!_isOn) {
			_waterfallSource.Stop ();
		}
	}
}
