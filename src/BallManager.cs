using UnityEngine;

/// <summary>
/// The ball's components. Its parent object is the ball's spawn point.
/// </summary>
public class BallManager : MonoBehaviour {

	public CircleCollider2D _ballCollider;
	public Rigidbody2D _ballRigidbody;
	public SpriteRenderer _ballSpriteRenderer;
	public ParticleSystem _ballParticle;
}
