/*
 * Sets the scene Mana maximum to 16 plus 4 for each save flag Mana1 to Mana5 that is set, so 16 to
 * 36; two flags give 24. Runs on Start and can be called again.
 */
using UnityEngine;

public class SetPlayerMana : MonoBehaviour
{
	void Start()
	{
		CalculateMana();
	}
	public void CalculateMana()
	{
		var baseMana = 16;
		var saveFile = FindObjectOfType<SaveManager>().SaveFile;
		baseMana += (saveFile.HasFlag("Mana1")) ? 4 : 0;
		baseMana += (saveFile.HasFlag("Mana2")) ? 4 : 0;
		baseMana += (saveFile.HasFlag("Mana3")) ? 4 : 0;
		baseMana += (saveFile.HasFlag("Mana4")) ? 4 : 0;
		baseMana += (saveFile.HasFlag("Mana5")) ? 4 : 0;
		FindObjectOfType<Mana>().SetMax(baseMana);
	}
}
