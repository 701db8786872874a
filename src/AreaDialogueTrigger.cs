/*
 * Starts a Yarn dialogue when a 2D collider enters, loading the optional script first; the trigger
 * deactivates its own object so it cannot fire again.
 */
using UnityEngine;
using Yarn.Unity;

public class AreaDialogueTrigger : MonoBehaviour {
	
	public TextAsset YarnFile;
	public string StartNode = "Start";

	void OnTriggerEnter2D(Collider2D collision) => Play();

	public void Play()
	{
		gameObject.SetActive(false);
		var runner = FindObjectOfType<DialogueRunner>();
		if (YarnFile)
			runner.AddScript(YarnFile);
		runner.startNode = StartNode;
		runner.StartDialogue();
	}
}
