/*
 * Shows Text in a speech bubble over this object on each interaction. GibSocks replaces Text at
 * runtime.
 */
using UnityEngine;

public class InteractableTextBubble : Interactable
{
    [TextArea]
    public string Text;
    void Start()
    {
        OnInteract += StartDialogue;
    }

    void StartDialogue()
    {
        FindObjectOfType<SpeechBubbler>().Run(gameObject, Text);
    }
}
