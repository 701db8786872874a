// Stand-in for Yarn Spinner's Unity runtime (Yarn.Unity, 0.9-era API, plain lines only), written for this project's scripts; not Yarn Spinner's code.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yarn.Unity
{
    /// <summary>The dialogue view: the runner hands it the lines of a dialogue one by one.</summary>
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public virtual void DialogueStarted() { }
        public abstract IEnumerator RunLine(string text);
        public virtual void NodeComplete(string node) { }
        public virtual void DialogueComplete() { }
    }

    /// <summary>Runs Yarn nodes of plain lines; `&lt;&lt;commands&gt;&gt;` are skipped and `[[Node]]` / `[[text|Node]]` jumps to a loaded node.</summary>
    public class DialogueRunner : MonoBehaviour
    {
        public string startNode = "Start";
        public DialogueUIBehaviour dialogueUI;

        readonly Dictionary<string, List<string>> nodes = new Dictionary<string, List<string>>();

        public bool isDialogueRunning { get; private set; }

        /// <summary>Loads the nodes of a Yarn text (`title:` header, `---`, lines, `===`); a node loaded again is replaced.</summary>
        public void AddScript(TextAsset asset)
        {
            string title = null;
            List<string> body = null;
            foreach (var raw in asset.text.Split('\n'))
            {
                var line = raw.Trim();
                if (body == null)
                {
                    if (line.StartsWith("title:")) title = line.Substring(6).Trim();
                    else if (line == "---") body = new List<string>();
                }
                else if (line == "===")
                {
                    if (title != null) nodes[title] = body;
                    title = null;
                    body = null;
                }
                else if (line.Length > 0 && !line.StartsWith("//"))
                    body.Add(line);
            }
        }

        /// <summary>Runs startNode into the view (dialogueUI, else the scene's DialogueUIBehaviour), stopping a dialogue already running.</summary>
        public void StartDialogue()
        {
            var view = dialogueUI != null ? dialogueUI : FindObjectOfType<DialogueUIBehaviour>();
            if (view == null)
            {
                Debug.LogError("DialogueRunner: no DialogueUIBehaviour to show the dialogue");
                return;
            }
            StopAllCoroutines();
            view.StopAllCoroutines();
            StartCoroutine(Run(view, startNode));
        }

        IEnumerator Run(DialogueUIBehaviour view, string node)
        {
            isDialogueRunning = true;
            view.DialogueStarted();
            while (node != null)
            {
                if (!nodes.TryGetValue(node, out var lines))
                {
                    Debug.LogError("No node named " + node);
                    break;
                }
                string next = null;
                foreach (var line in lines)
                {
                    if (line.StartsWith("<<")) continue;
                    if (line.StartsWith("[["))
                    {
                        var end = line.IndexOf("]]");
                        var inner = end > 2 ? line.Substring(2, end - 2) : "";
                        var target = inner.Substring(inner.LastIndexOf('|') + 1).Trim();
                        if (!nodes.ContainsKey(target)) continue;
                        next = target;
                        break;
                    }
                    yield return StartCoroutine(view.RunLine(line));
                }
                view.NodeComplete(node);
                node = next;
            }
            isDialogueRunning = false;
            view.DialogueComplete();
        }
    }
}
