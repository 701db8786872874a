/*
 * Lists owned equipment that has an appearance as buttons and recolours the label of equipped
 * items. Clicking a button equips or unequips that item and rebuilds the whole list. The list is
 * also rebuilt each time the object is enabled, and the first button gets FocusOnEnable.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIWardrobe : MonoBehaviour {
	public PlayerInventory inventory;
	public GameObject ButtonPrefab;
	public Transform List;
	public Color EquippedColor;

	List<GameObject> buttons = new List<GameObject>();

	private void OnEnable()
	{
		Refresh();
	}

	void Refresh()
	{
		// Destroy is deferred to the end of the frame, so old buttons stay as children briefly
		// alongside the new ones.
		foreach (Transform item in List)
			Destroy(item.gameObject);
		buttons.Clear();
		foreach (var item in inventory.Owned)
		{
			if (item.appearance != null)
			{
				var thebutton = Instantiate(ButtonPrefab, List);
				buttons.Add(thebutton);
				var infoBox = thebutton.GetComponent<EquipmentInfoBox>();
				infoBox.Equipment = item;
				var capture = item;
				thebutton.GetComponent<Button>().onClick.AddListener(() => { button_onClick(capture); });
				if (inventory.IsEquipped(item))
					infoBox.Label.color = EquippedColor;
			}
		}
		if (buttons.Count > 0)
			buttons[0].AddComponent<FocusOnEnable>();
	}

	void button_onClick(Equipment equipment)
	{
		inventory.EquipUnequip(equipment);
		Refresh();
	}
}
