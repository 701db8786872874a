using System.Collections.Generic;
using UnityEngine;

namespace SpriteSheets
{
	/// <summary>
	/// Shows a recolored, layered copy of Target's current sprite and hides Target's own renderer.
	/// </summary>
	[RequireComponent(typeof(SpriteRenderer))]
	public class SheetMirror : MonoBehaviour
	{
		public SheetRefference Target;

		public SheetSet sheetSet;
		
		private SpriteRenderer MyRenderer;
		
		/// <summary>
		/// The sprite to copy
		/// </summary>
		private SpriteRenderer RefRenderer;
		
		private SheetSet RefSheetSet { get; set; }
		
		/// <summary>
		/// The sheet set to go off of
		/// </summary>
		private List<Texture2D> SheetSet { get; set; }

		private Dictionary<Sprite, Sprite> Sprites = new Dictionary<Sprite, Sprite>();

		private void Start()
		{
			// Refresh uses only Target and components on this object, so it can run before the
			// renderer fields are set.
			Refresh();
			
			MyRenderer = GetComponent<SpriteRenderer>();
			RefRenderer = Target.GetComponent<SpriteRenderer>();
			RefSheetSet = Target.SheetSet;
			MyRenderer.enabled = true;
			RefRenderer.enabled = false;
		}

		/// <summary>
		/// This should be called if we want to refresh the sheets.
		/// This is a very intensive function, so we only want to do it in transition between states
		/// rather than every frame
		/// </summary>
		public void Refresh()
		{
			var painter = GetComponent<SheetPainter>();

			if(painter)
				SheetSet = painter.Paint(Target.SheetSet.Sheets);
			else
				SheetSet = sheetSet.Sheets;
			
			var add = GetComponent<SheetAdder>();

			if(add)
				SheetSet = add.Add(SheetSet);
			
			// Cached sprites point at the old textures, so the cache is cleared and LateUpdate
			// rebuilds it as sprites come up.
			Sprites = new Dictionary<Sprite, Sprite>();
		}
		
		/// <summary>
		/// LateUpdate copies the sprite after animation has set it for this frame.
		/// </summary>
		private void LateUpdate()
		{
			if (Sprites.ContainsKey(RefRenderer.sprite))
				MyRenderer.sprite = Sprites[RefRenderer.sprite];
			else
				MyRenderer.sprite = GenerateSprite(RefRenderer.sprite);
			
			MyRenderer.color = RefRenderer.color;
		}

		private Sprite GenerateSprite(Sprite source)
		{
			//create a new sprite using a new set of  from the copied sprite
			var texture = SheetSet[RefSheetSet.Sheets.IndexOf(source.texture)];
			// Sprite.pivot is in pixels but Sprite.Create takes 0 to 1. For example, a pivot of
			// (16,0) on a 32x32 rect gives (0.5,0).
			var pivot = new Vector2(source.pivot.x / source.rect.width, source.pivot.y / source.rect.height);
			var sprite = Sprite.Create(texture, source.rect, pivot, source.pixelsPerUnit);
			Sprites.Add(source,sprite);
			return sprite;
		}
	}
}
