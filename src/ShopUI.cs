/*
 * Runs a shop screen on top of EquipmentList. Open loads a stock list and freezes the player,
 * clicking an entry buys it if affordable, and Close hides the list and gives control back.
 * Entries labelled Close or Travel act as commands instead of purchases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopUI : MonoBehaviour
{

    public EquipmentList EquipmentList;
    // Start is called before the first frame update
    void Start()
    {
        EquipmentList.OnClick += EquipmentList_OnClick;
    }

    private void EquipmentList_OnClick(Equipment equipment)
    {
        if (PlayerInventory.Instance.Owned.Contains(equipment)) return;
        // Command entries pass this price check too, so they need a price the player can afford,
        // such as 0.
        if(MoneyCounter.Held >= equipment.price)
        {
            OnBuy(equipment);
        }
        else
        {
            ScreenShake.Shake(2);
        }
    }

    public void Open(List<Equipment> Stock)
    {
        Debug.Log("Start Shop", this);
        StartCoroutine(OpenRoutine(Stock));
    }

    IEnumerator OpenRoutine(List<Equipment> Stock)
    {
        EquipmentList.gameObject.SetActive(true);
        EquipmentList.Stock = Stock;
        EquipmentList.Rebuild();
        var player = FindObjectOfType<PlatformingController>();
        player.HMomentum = 0;
        player.Disable = 1000;
        // Real time, unaffected by the time scale; Stock needs at least one entry for the first
        // button to be selected.
        yield return new WaitForSecondsRealtime(.1f);
        EquipmentList.Buttons[0].Select();
    }

    public void Close()
    {
        EquipmentList.gameObject.SetActive(false);
        FindObjectOfType<PlatformingController>().Disable = .25f;
    }

    void Travel()
    {
        Close();
        // The true argument lets the search find a map that is currently inactive.
        FindObjectOfType<MapUI>(true).Open();
    }

    void OnBuy(Equipment equipment)
    {
        if(equipment.label == "Close")
        {
            Close();
            return;
        }
        if (equipment.label == "Travel")
        {
            Travel();
            return;
        }
        FindObjectOfType<PlayerInventory>().Equip(equipment);
        MoneyCounter.Held -= equipment.price;
        // Refresh relabels the bought entry as sold.
        EquipmentList.Refresh();
    }
}
