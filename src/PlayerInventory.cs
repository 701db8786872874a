/*
 * Tracks owned equipment and the two worn slots, and keeps both in sync with the save file. Start
 * rebuilds ownership from save flags whose names match catalogue assets, then re-equips the saved
 * legs and head. Items with an appearance are cosmetics that repaint the sprite sheet. Items
 * without one are unlocks, granting mana or attacks by asset name, and they apply as soon as they
 * are owned. Instance is only set in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class PlayerInventory : MonoBehaviour
{
    public List<Equipment> Owned { get; set; } = new List<Equipment>();
    public SpriteSheets.SheetManager SheetManager;

    public Equipment Legs;
    public Equipment Head;
    public AttackPattern Tackle;
    public AttackPattern TackleCancel;
    public AttackPattern AirSpecial;
    public AttackPattern Burst;
    public List<Equipment> EquipmentCatalogue;

    public static PlayerInventory Instance { get; private set; }

    Equipment GetEquipment(string flag) {
        // Matches by asset name and returns null when no catalogue entry fits; Start relies on
        // that to skip flags that are not equipment.
        return EquipmentCatalogue.FirstOrDefault(e => e.name == flag);
    }

    /// <summary>
    /// Compares against the current slot by reference, so an empty slot matches nothing.
    /// </summary>
    public bool IsEquipped(Equipment equipment) {
        if (equipment.slot == Equipment.Slots.head) {
            return equipment == Head;
        }
        if (equipment.slot == Equipment.Slots.legs) {
            return equipment == Legs;
        }
        return false;
    }
    private void Start()
    {
        Instance = this;
        foreach(string flag in SaveFile.current.FlagEnum) {
            Equipment equipment = GetEquipment(flag);
            if (equipment != null) {
                Owned.Add(equipment);
                // Unlocks take effect on load, while cosmetics only apply if they are the saved
                // head or legs below.
                if(!equipment.appearance) {
                    Unlock(equipment);
                }
            }
        }
        if (!string.IsNullOrEmpty(SaveFile.current.Data.head)) {
            Head = GetEquipment(SaveFile.current.Data.head);
        }
        if (!string.IsNullOrEmpty(SaveFile.current.Data.legs)) {
            Legs = GetEquipment(SaveFile.current.Data.legs);
        }
        // Legs go before head, and each Equip saves and repaints with whatever slots are set so
        // far.
        if (Legs != null) {
            Equip(Legs);
        }
        if (Head != null) {
            Equip(Head);
        }
    }

    
    /// <summary>
    /// Toggles: an item being worn is removed; otherwise it replaces whatever occupies its slot.
    /// </summary>
    public void EquipUnequip(Equipment equipment) {
        if (equipment.slot == Equipment.Slots.head) {
            if (equipment == Head) {
                UnEquip(equipment);
            } else {
                Equip(equipment);
            }
        } if (equipment.slot == Equipment.Slots.legs) {
            if (equipment == Legs) {
                UnEquip(equipment);
            } else {
                Equip(equipment);
            }
        }
    }


    /// <summary>
    /// The first equip adds the item to Owned and sets its save flag, so Start restores it next
    /// load. Unlocks stop here because they have no sprite to apply.
    /// </summary>
    public void Equip(Equipment equipment) {
        if (!Owned.Contains(equipment)) {
            Owned.Add(equipment);
            FindObjectOfType<SaveManager>()?.SaveFile.SetFlag(equipment.name, true);
        }
        if (!equipment.appearance) {
            Unlock(equipment);
            return;
        }
        ApplySprite(equipment);
    }

    /// <summary>
    /// Writes the slot and its saved name, saves, then repaints.
    /// </summary>
    private void ApplySprite(Equipment equipment) {
        switch (equipment.slot) {
            case Equipment.Slots.legs:
                Legs = equipment;
                SaveFile.current.Data.legs = equipment.name;
                break;
            case Equipment.Slots.head:
                Head = equipment;
                SaveFile.current.Data.head = equipment.name;
                break;
        }
        SaveFile.current.Save();
        PaintSprite();
    }

    /// <summary>
    /// Paints legs before head and leaves empty slots out of the array.
    /// </summary>
    private void PaintSprite() {
        List<SpriteSheets.CosmeticsSet> outfitSets = new List<SpriteSheets.CosmeticsSet>();
        if (Legs != null) {
            outfitSets.Add(Legs.appearance);
        }
        if (Head != null) {
            outfitSets.Add(Head.appearance);
        }
        SheetManager.Paint(outfitSets.ToArray());
    }

    private void Unlock(Equipment equipment) {
        
        // Unlock effects are keyed by asset name. Any other item without an appearance only logs
        // an error.
        switch (equipment.name) {
            case "Mana1":
            case "Mana2":
            case "Mana3":
            case "Mana4":
            case "Mana5":
                FindObjectOfType<SetPlayerMana>().CalculateMana();
                break;
            case "Tackle":
                GetComponent<AttackController>().ForwardSpecial = Tackle;
                GetComponent<AttackController>().SpecialCancel = TackleCancel;
                break;
            case "Burst":
                GetComponent<AttackController>().Burst = Burst;
                break;
            case "AirSpecial":
                GetComponent<AttackController>().AirSpecial = AirSpecial;
                break;
            default:
                Debug.LogError("No code for " + equipment.name);
                break;
        }
    }
    /// <summary>
    /// Clears the slot and writes an empty saved name, which Start reads as nothing worn.
    /// </summary>
    public void UnEquip(Equipment equipment) {
        switch (equipment.slot) {
            case Equipment.Slots.legs:
                Legs = null;
                SaveFile.current.Data.legs = "";
                break;
            case Equipment.Slots.head:
                Head = null;
                SaveFile.current.Data.head = "";
                break;
        }
        SaveFile.current.Save();
        PaintSprite();
        
    }
}
