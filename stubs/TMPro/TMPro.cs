// Stand-in for TextMesh Pro (TMPro): a UI text graphic with a font asset.
namespace TMPro
{
	public class TextMeshProFont : UnityEngine.ScriptableObject { }

	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text = "";
		public TextMeshProFont font;
	}
}
