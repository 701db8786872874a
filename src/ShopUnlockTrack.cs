/*
 * For Specials, Bows and Socks in that order, GetCurrentlyAvailable returns the first item whose
 * name is not a save flag. Each track offers at most one item, and a fully owned track offers
 * none.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUnlockTrack : ScriptableObject
{
	public Equipment[] Socks;
	public Equipment[] Bows;
	public Equipment[] Specials;

	public List<Equipment> GetCurrentlyAvailable()
	{
		var result = new List<Equipment>();
		var saveFile = FindObjectOfType<SaveManager>().SaveFile;

		for (int i = 0; i < Specials.Length; i++)
		{
			if (!saveFile.HasFlag(Specials[i].name))
			{
				result.Add(Specials[i]);
				break;
			}
		}

		for (int i = 0; i < Bows.Length; i++)
		{
			if (!saveFile.HasFlag(Bows[i].name))
			{
				result.Add(Bows[i]);
				break;
			}
		}

		for (int i = 0; i < Socks.Length; i++)
		{
			if (!saveFile.HasFlag(Socks[i].name))
			{
				result.Add(Socks[i]);
				break;
			}
		}

		return result;
	}
}
