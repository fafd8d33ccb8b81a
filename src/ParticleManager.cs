using UnityEngine;

/// <summary>
/// One particle system per E.PARTICLE_TYPE in the enum's order, and the wind's particles.
/// </summary>
public class ParticleManager : MonoBehaviour {

	public ParticleSystem[] _particles;
	public ParticleSystem _windParticle;

	public void PlayParticle (E.PARTICLE_TYPE _type) {
		_particles [(int)_type].Play ();
	}

	/// <summary>
	/// The wind's particles come from the side the wind blows from, more of them the stronger it is.
	/// </summary>
	public void CoSetWind (E.WIND_DIRECTION_TYPE _directionType, int _power) {
		_windParticle.transform.localPosition = new Vector3 (_directionType == E.WIND_DIRECTION_TYPE.LEFT ? 10f : -10f, 0f, 0f);
		_windParticle.emissionRate = _power * 10f;
	}
}
