// Stand-in for Unity's UI (not the engine): the members that src/ calls.
namespace UnityEngine.UI {

	public class Text : Component {
		public string text = "";
	}

	public class Button : Component {
		public bool interactable = true;
	}
}
