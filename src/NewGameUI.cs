/*
 * Confirm creates a standard-mode save named fileName with the chosen palette;
 * DifficultyController is not read here.
 */
using UnityEngine;
public class NewGameUI : MonoBehaviour
{
    public DifficultyController DifficultyController;
    public string fileName = "anon";
    public int palette = -1;

    public void Confirm()
    {
        SaveManager.Instance.Create(fileName, palette, GameMode.Mode.standard);
    }
}
