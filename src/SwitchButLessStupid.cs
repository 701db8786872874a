/*
 * Invokes OnSetOn only when the attached Toggle turns on, ignoring changes to off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SwitchButLessStupid : MonoBehaviour
{
	public UnityEvent OnSetOn;

	private void Awake()
	{
		GetComponent<Toggle>().onValueChanged.AddListener(b => { if (b) OnSetOn.Invoke(); });
	}
}
