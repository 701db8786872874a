/*
 * Give equips the assigned Equipment through the scene's PlayerInventory.
 */
using UnityEngine;

public class FreeLootHack : MonoBehaviour
{
    public Equipment Equipment;
    public void Give() {
        FindObjectOfType<PlayerInventory>().Equip(Equipment);
    }
}
