/*
 * Builds layered sprite sheets. For each base texture, the sheet at the same index in every
 * SheetSet in AddThese is composited on top. Each of those overlays can first be recoloured
 * through SheetPainter.Paint using the ReplaceColor pairs. Compositing replaces pixels rather than
 * blending them: any overlay pixel with alpha above zero overwrites the pixel beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SpriteSheets
{
	public class SheetAdder : MonoBehaviour
	{
		public SheetSet[] AddThese;
		public Color[] ReplaceColor;
		public Color[] ReplaceColorsWith;
		
		public List<Texture2D> Add(List<Texture2D> baseSets)
		{
			var sets = new List<Texture2D>(baseSets.Count);

			for (var setIndex = 0; setIndex < baseSets.Count; ++setIndex)
			{
				var layers = new Texture2D[1 + AddThese.Length];
				layers[0] = baseSets[setIndex];

				for (var addIndex = 0; addIndex < AddThese.Length; ++addIndex)
					layers[addIndex + 1] = AddThese[addIndex].Sheets[setIndex];

				sets.Add(Combine(layers));
			}

			return sets;
		}
		
		public Texture2D Combine(Texture2D[] layers)
		{
			var result = new Texture2D(layers[0].width, layers[0].height)
				{ filterMode = FilterMode.Point };

			result.SetPixels(layers[0].GetPixels());

			for (var layerIndex = 1; layerIndex < layers.Length; ++layerIndex)
				AddTo(layers[layerIndex], result, ReplaceColor, ReplaceColorsWith);

			result.Apply();

			return result;
		}

		public static void AddTo(Texture2D from, Texture2D to, Color[] ReplaceColors, Color[] ReplaceColorsWith)
		{
			var toColors = to.GetPixels();
			var fromColors = from.GetPixels();

			if (ReplaceColors.Length > 0)
				SheetPainter.Paint(fromColors, ReplaceColors, ReplaceColorsWith);
			
			AddTo(fromColors, toColors);
			to.SetPixels(toColors);
			
		}

		public static void AddTo(Color[] from, Color[] to)
		{
			// The loop walks the length of to and reads from at the same index, so each overlay
			// must be at least as large as the base. For example, a pixel with alpha 0.01 still
			// fully replaces the base pixel.
			for (var i = 0; i < to.Length; ++i)
				if (from[i].a > 0)
					to[i] = from[i];
		}
	}
}
