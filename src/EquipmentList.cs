/*
 * Builds one button per Stock entry and labels them by name, price and ownership. Button clicks
 * are forwarded through OnClick as the clicked Equipment, and the info box is fed whichever button
 * is selected. Buttons and Stock are parallel by index, so after Stock changes Rebuild must run
 * before Refresh or Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentList : MonoBehaviour
{
    public List<Equipment> Stock;
    public EquipmentInfoBox InfoBox;
    public ButtonButCooler EntryPrefab;
    public Transform ButtonParent;
    public ButtonButCooler[] Buttons { get; private set; }
    public event Action<Equipment> OnClick;
    public bool displayPrice;
    // Start is called before the first frame update
    void Start()
    {
        Rebuild();
    }

    public void Rebuild()
    {
        // Destroy takes effect at the end of the frame, so the old buttons still exist while the
        // new ones are added.
        foreach (Transform child in ButtonParent)
        {
            Destroy(child.gameObject);
        }
        Buttons = new ButtonButCooler[Stock.Count];
        for (int i = 0; i < Stock.Count; i++)
        {
            var entry = Instantiate(EntryPrefab, ButtonParent);
            // A per-iteration copy; without it the closure would see the shared loop variable,
            // which equals Stock.Count after the loop.
            var capture = i;
            entry.OnClick += () => OnClick?.Invoke(Stock[capture]);
            Buttons[i] = entry;
        }

        Refresh();
    }

    public void Refresh()
    {
        for (int i = 0; i < Stock.Count; i++)
        {
            // A price of 0 leaves the prefix empty, so the priced label starts with a space; a
            // price of 25 puts "$25 " before the label.
            string prefix = Stock[i].price == 0 ? "" : "$" + Stock[i].price.ToString();
            if (displayPrice)
            {
                if (PlayerInventory.Instance.Owned.Contains(Stock[i]))
                {
                    Buttons[i].Text = $"(sold) {Stock[i].label}";
                }
                else
                {
                    Buttons[i].Text = $"{prefix} {Stock[i].label}";
                }
            }
            else Buttons[i].Text = Stock[i].label;
        }
    }

    private void Update()
    {
        // Cleared first so no item shows when nothing is selected; if several buttons report
        // selected, the last one wins.
        InfoBox.Equipment = null;
        for (int i = 0; i < Buttons.Length; i++)
        {
            if (Buttons[i].IsSelected)
            {
                InfoBox.Equipment = Stock[i];
            }
        }
    }
}
