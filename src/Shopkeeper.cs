/*
 * Builds the shop's stock at Start from the currently unlocked items, adds the Travel and Close
 * entries at the end, and hands the list to ShopUI on StartShopping.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shopkeeper : MonoBehaviour
{
    private List<Equipment> inventory;

    public Equipment Travel;
    public Equipment Close;
    public ShopUnlockTrack ShopUnlockTrack;
    // Start is called before the first frame update
    void Start()
    {
        inventory = ShopUnlockTrack.GetCurrentlyAvailable();
        inventory.Add(Travel);
        inventory.Add(Close);
    }

    public void StartShopping() {
        FindObjectOfType<ShopUI>().Open(inventory);
    }
}
