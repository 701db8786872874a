/*
 * Shows one speech bubble at a time over a world object. Run starts a coroutine that reveals the
 * text one character per fixed step, holds it for three seconds, hides it four characters per
 * step, then turns the bubble off. A running flag rejects overlapping calls, and
 * WaitUntillComplete lets callers wait until the bubble is gone.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class SpeechBubbler : MonoBehaviour {

	bool running;

	public GameObject TextBackground;
	public UIFollowWorld Arrow;
	public TextMeshProUGUI Text;

	public bool Run(GameObject source, string text)
	{
		if (!running) {
			running = true;
			StartCoroutine(RunText(source, text));
			return true;
		}
		return false;
	}

	IEnumerator RunText(GameObject source, string text)
	{
		yield return new WaitForFixedUpdate();
		Arrow.worldObject = source.transform;

		// Wrapping the hidden part in a fully transparent colour tag keeps the whole text laid
		// out, so the bubble keeps its size while letters appear or vanish.
		Text.text = "<color=#00000000>"+text+"</color>";
		TextBackground.SetActive(true);
		Arrow.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);

		for (int i = 1; i < text.Length; i++)
		{
			Text.text = text.Substring(0, i) + "<color=#00000000>" + text.Substring(i) + "</color>";
			yield return new WaitForFixedUpdate();
		}
		Text.text = text;
		
		yield return new WaitForSeconds(3);

		for (int i = 0; i < text.Length; i+=4)
		{
			Text.text = "<color=#00000000>" + text.Substring(0, i) + "</color>" + text.Substring(i);
			yield return new WaitForFixedUpdate();
		}
		Text.text = "<color=#00000000>"+text+"</color>";

		yield return new WaitForSeconds(0.1f);

		Hide();
	}
	void Hide()
	{
		TextBackground.SetActive(false);
		Arrow.gameObject.SetActive(false);
		running = false;
	}

	public IEnumerator WaitUntillComplete()
	{
		while (running)
			yield return null;
	}
}
