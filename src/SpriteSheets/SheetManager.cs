/*
 * Applies a list of cosmetics. The SheetSets and the From and To colour lists of every
 * CosmeticsSet are concatenated in array order and assigned to the SheetAdder. SheetMirror.Refresh
 * then rebuilds the mirrored sheets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SpriteSheets
{
	public class SheetManager : MonoBehaviour
	{
		public SheetMirror           SheetMirror;
		public SheetAdder            SheetAdder;
		public SheetPainter          SheetPainter;

		public void Paint(Color[] from, Color[] to)
		{
		}

		public void Paint(CosmeticsSet[] add)
		{
			var sheets = new SheetSet[add.Length];
			var replaceColors = new List<Color>();
			var replaceColorsWith = new List<Color>();

			for (var i = 0; i < add.Length; ++i)
			{
				sheets[i] = add[i].SheetSet;
				replaceColors.AddRange(add[i].FromColors);
				replaceColorsWith.AddRange(add[i].ToColors);
			}

			SheetAdder.AddThese = sheets;
			SheetAdder.ReplaceColor = replaceColors.ToArray();
			SheetAdder.ReplaceColorsWith = replaceColorsWith.ToArray();
			SheetMirror.Refresh();
		}
	}
}
