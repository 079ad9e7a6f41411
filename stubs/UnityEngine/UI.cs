// A stand-in for the Unity engine's UI module (Unity is not here): a Text holds its string; a
// Button is what the example clicks for the player.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = string.Empty;
	}

	public class Button : Component { }
}
