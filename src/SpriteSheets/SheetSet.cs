/*
 * Asset holding an ordered texture list, which SheetAdder matches across sets by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SpriteSheets
{
	[CreateAssetMenu(fileName = "New Sheet Set", menuName = "Sheet Set", order = 13)]
	public class SheetSet : ScriptableObject
	{
		public List<Texture2D> Sheets;
	}
}
