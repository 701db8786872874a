/*
 * Data asset for one wearable item: its slot, shop text, price and icon, plus the cosmetic set
 * painted onto the player.
 */
using System;
using UnityEngine;

[Serializable, CreateAssetMenu(fileName = "New Equipment", menuName = "Equipment", order = 0)]
public class Equipment : ScriptableObject
{
    public enum Slots {
        legs, head
    }
    public Sprite sprite;
    public Slots slot;
    public string label;
    public string description;
    public SpriteSheets.CosmeticsSet appearance;
    public int price=100;
}
