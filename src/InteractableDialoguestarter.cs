/*
 * On interaction it disables its own collider and, if a YarnFile is set, loads it into the scene's
 * DialogueRunner. It then starts the dialogue at StartNode and registers a one-shot
 * end-of-dialogue handler that turns the collider back on if the object still exists.
 */
using UnityEngine;
using Yarn.Unity;
using System;
public class InteractableDialoguestarter : Interactable
{
    public TextAsset YarnFile;
    public string StartNode;
    void Start()
    {
      
        OnInteract += StartDialogue;
    }

    void StartDialogue()
    {
        // Turning the collider off stops the object from being triggered again while the
        // conversation runs.
        GetComponent<Collider2D>().enabled = false;
        var dia = FindObjectOfType<DialogueRunner>();
        if (YarnFile)
        {
            dia.AddScript(YarnFile);
        }
        dia.startNode = StartNode;
        dia.StartDialogue();
        var del = new EventHandler((a, b) => { if (gameObject != null && gameObject) GetComponent<Collider2D>().enabled = true; });
        DialogueUI.OnEndDialogueOnce += del;
    }
}
