// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems): graphics that hold their values
// and an event system that remembers its selection, written from how the game's scripts call them.
namespace UnityEngine.UI
{
	/// <summary>A UI element with a colour.</summary>
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	/// <summary>A UI image.</summary>
	public class Image : Graphic
	{
	}

	/// <summary>A UI text.</summary>
	public class Text : Graphic
	{
		public int fontSize { get; set; } = 14;
	}

	/// <summary>A UI button.</summary>
	public class Button : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Which UI element is selected.</summary>
	public class EventSystem : Behaviour
	{
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject (GameObject selected) { currentSelectedGameObject = selected; }
	}
}
