/*
 * On Start, logs a warning and, if a SaveManager instance exists, calls UpdateFilly on the scene's
 * ExperienceLevelManager.
 */
using UnityEngine;

/// <summary>
/// OBSOLETE
/// </summary>
public class UnlockSpecial : MonoBehaviour
{
	void Start()
	{
		Debug.LogWarning("Obsolete");
		if (SaveManager.Instance)
		{
			FindObjectOfType<ExperienceLevelManager>().UpdateFilly();
		}
	}
}
