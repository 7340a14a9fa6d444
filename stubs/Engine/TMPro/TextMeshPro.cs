// Stand-in for the TextMesh Pro plug-in (TMPro): text components and the input field hold the text,
// size and colour the code sets; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		string m_text = string.Empty;
		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public float fontSize { get; set; } = 36f;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TextMeshPro : TMP_Text { }

	public class TMP_InputField : Selectable
	{
		string m_Text = string.Empty;
		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}
}
