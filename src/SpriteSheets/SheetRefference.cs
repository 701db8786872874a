/*
 * Component on a SpriteRenderer whose SheetIndex gives the position of the current sprite's
 * texture in SheetSet.Sheets, or -1 if that texture is not in the list. Renderer is assigned in
 * Start.
 */
using UnityEngine;

namespace SpriteSheets
{
	[RequireComponent(typeof(SpriteRenderer))]
	public class SheetRefference : MonoBehaviour
	{
		private SpriteRenderer Renderer;
		
		private Sprite Sprite => Renderer.sprite;
		
		public int SheetIndex => SheetSet.Sheets.IndexOf(Sprite.texture);

		public SheetSet SheetSet;
		
		private Color Color => Renderer.color;

		
		private void Start()
		{
			Renderer = GetComponent<SpriteRenderer>();
		}
	}
}
