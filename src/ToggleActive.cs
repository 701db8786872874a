/*
 * Flips the target object's active state each time the attached button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ToggleActive : MonoBehaviour {
	public GameObject target;

	private void Start()
	{
		GetComponent<Button>().onClick.AddListener(() => { target.SetActive(!target.activeSelf); });
	}
}
