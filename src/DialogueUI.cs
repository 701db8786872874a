using System;
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// The view of Yarn's DialogueRunner: shows each line in Text inside TextBox and waits for a key
/// press before the runner goes on.
/// </summary>
public class DialogueUI : Yarn.Unity.DialogueUIBehaviour
{
    public GameObject TextBox;
    public TextMeshProUGUI Text;

    /// <summary>
    /// True from the start of a dialogue to its end; player input is dropped meanwhile.
    /// </summary>
    public static bool Running { get; private set; }

    /// <summary>
    /// Fired once at the end of the current dialogue. Its handlers are cleared before they run, so
    /// a handler added during the call waits for the next dialogue.
    /// </summary>
    public static event EventHandler OnEndDialogueOnce;

    /// <summary>
    /// Fired at the end of every dialogue with the name of the last node that ran.
    /// </summary>
    public event Action<string> OnEndDialogue;
    string lastNode;

    public override void DialogueStarted()
    {
        Running = true;
        TextBox.SetActive(true);
    }

    public override IEnumerator RunLine(string text)
    {
        Text.text = text;
        // The first yield skips the frame the line appeared in, so the press that finished the
        // previous line does not also finish this one.
        do yield return null;
        while (!Input.anyKeyDown);
    }

    public override void NodeComplete(string node)
    {
        lastNode = node;
    }

    public override void DialogueComplete()
    {
        Running = false;
        TextBox.SetActive(false);
        var once = OnEndDialogueOnce;
        OnEndDialogueOnce = null;
        once?.Invoke(this, EventArgs.Empty);
        OnEndDialogue?.Invoke(lastNode);
    }
}
