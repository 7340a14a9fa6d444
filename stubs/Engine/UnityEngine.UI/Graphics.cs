// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, MaskableGraphic, Image, RawImage, Text.
// Nothing is drawn; each component holds what the code sets (colour, material, sprite, fill, texture).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultGraphicMaterial;
		Material m_Material;

		public Color color { get; set; } = Color.white;
		// Without a material of its own a graphic answers the shared default UI material, as Unity does.
		public virtual Material material
		{
			get { return m_Material ?? (defaultGraphicMaterial ?? (defaultGraphicMaterial = new Material { name = "Default UI Material" })); }
			set { m_Material = value; }
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		float m_FillAmount = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public class Text : MaskableGraphic { }
}
