// Stand-in for the Unity engine: the UI components that the game sets.
namespace UnityEngine.UI {

	public class Text : Behaviour {
		public string text = string.Empty;
	}

	public class Image : Behaviour {
		public Color color = Color.white;
		public Sprite sprite;
	}
}
