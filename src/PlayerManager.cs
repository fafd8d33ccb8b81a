/*
 * Plays the player's animator state named after the given animation type.
 */
using UnityEngine;

public class PlayerManager : MonoBehaviour {

	public Animator _playerAnimator;

	public void PlayAnim (E.PLAYER_ANIMATION_TYPE _type) {
		_playerAnimator.Play (_type.ToString (), -1, 0f);
	}
}
