// Stand-in for the engine's UI components (Text, Image, Button), the event system and the social
// platform namespace: data only, nothing is drawn.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform => transform as RectTransform ?? GetComponent<RectTransform>();
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		protected string m_Text = "";
		public TextAnchor alignment = TextAnchor.UpperLeft;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Image : MaskableGraphic
	{
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}
}

namespace UnityEngine.EventSystems
{
	// Receives the screen's pointer input in the engine; here only an object the scene can hold.
	public class EventSystem : MonoBehaviour
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
	}
}
