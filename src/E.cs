/// <summary>
/// The game's enums. Arrays indexed by a value (UIManager's objects, SoundManager's clips) keep
/// this order.
/// </summary>
public class E {

	/// <summary>
	/// With LEFT, CloudManager negates the cloud speed and ParticleManager places the wind
	/// particles at x 10.
	/// </summary>
	public enum WIND_DIRECTION_TYPE {
		LEFT,
		RIGHT
	}

	public enum PARTICLE_TYPE {
		POLLEN
	}

	/// <summary>
	/// Scene.Load makes one hidden UI object per name, indexed by value.
	/// </summary>
	public enum UITYPE {
		LIFE,
		ADLIFE,
		PERFECT_SCORE,
		NEWBESTLABEL,
		BESTLABEL,
		RESTART,
		PRACTICE,
		EVERYPLAY_PRACTICE,
		GAMECENTERRESULT,
		EVERYPLAY_RESULT_MENU,
		EVERYPLAY_RESULT_LINK,
		MISSED,
		RENEW_SCORE
	}

	public enum SFXTYPE {
		WIND_WEAK,
		WIND_MEDIUM,
		WIND_STRONG,
		FAIL,
		GAMEOVER,
		TRUMPET
	}

	/// <summary>
	/// PlayerManager plays the animator state with the value's name.
	/// </summary>
	public enum PLAYER_ANIMATION_TYPE {
		IDLE,
		START,
		MOVE,
		WIN,
		LOSE
	}

	public enum UI_ANIM_TYPE {
		PRACTICE_PLAY
	}

	/// <summary>
	/// These values index both popup arrays; AD_GOD is 0.
	/// </summary>
	public enum POPUP_TYPE {
		AD_GOD,
		STAGEMODE_REWARD,
		STAGEMODE_READY,
		STAGEMODE_NEEDBALL
	}

	public enum COSTUME_UNLOCK_CONDITION_TYPE {
		INGAME_HOLEINONE,
		INGAME_NO_FAIL_COMBO
	}

	public enum STAGEMODE_SAVE_DATA_TYPE {
		MEDAL
	}
}
