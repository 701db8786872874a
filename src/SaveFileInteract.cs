/*
 * Handles a click on a save slot. In delete mode the click deletes the slot's file and refreshes
 * its preview. Otherwise an existing save is loaded, and an empty slot swaps DefaultUI for
 * NewGameUI. Each enable resets both panels and leaves delete mode.
 */
using UnityEngine;

public class SaveFileInteract : MonoBehaviour
{
    public GameObject NewGameUI;
    public GameObject DefaultUI;

    public bool DeleteMode = false;

    private void OnEnable()
    {
        NewGameUI.SetActive(false);
        DefaultUI.SetActive(true);
        DeleteMode = false;
    }

    public void EngageDeleteMode()
    {
        // Stays on until the next OnEnable; a delete does not clear it.
        DeleteMode = true;
    }

    public void ClickOn()
    {
        var info = GetComponent<SaveFilePreview>();
        if (DeleteMode)
        {
            SaveManager.Instance.Delete(info.FileName);
            GetComponent<SaveFilePreview>().Refresh();
            return;
        }

        if (SaveManager.Instance.HasSave(info.FileName))
        {
            Debug.Log("Load this file");
            SaveManager.Instance.Load(info.FileName);
        }
        else
        {
            NewGameUI.SetActive(true);
            DefaultUI.SetActive(false);
        }
    }
}
