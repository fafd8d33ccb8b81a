// Stand-in for the Unity engine: the components whose fields the game sets. No physics, renderer or
// audio device runs here; each keeps the state that its name says.
namespace UnityEngine {

	public class Material : Object {
		public Color color = Color.white;
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
	}

	public class CircleCollider2D : Collider2D {
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float drag;
		public float gravityScale = 1f;
		public float angularVelocity;
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Color color = Color.white;
	}

	public class ParticleSystem : Component {
		public float emissionRate;
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
	}

	/// <summary>Remembers the last state played or trigger set, so the state can be read.</summary>
	public class Animator : Behaviour {
		public string state { get; private set; }
		public void Play (string stateName, int layer, float normalizedTime) { state = stateName; }
		public void SetTrigger (string name) { state = name; }
	}

	public class AudioClip : Object {
	}

	/// <summary>No audio device here: a one-shot is written to the log, a looping sound only keeps isPlaying.</summary>
	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void Stop () { isPlaying = false; }
		public void PlayOneShot (AudioClip clip) { Debug.Log ("sound " + clip.name); }
	}

	public class Texture2D : Object {
	}

	/// <summary>The renderer is not rebuilt: a capture is a blank texture.</summary>
	public static class ScreenCapture {
		public static Texture2D CaptureScreenshotAsTexture () { return new Texture2D (); }
	}
}
