/*
 * Every frame copies the label, description and sprite of the current Equipment into whichever of
 * the three UI targets are assigned, and clears them when no equipment is set.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipmentInfoBox : MonoBehaviour
{
    public Equipment Equipment;

    public TextMeshProUGUI Label;
    public TextMeshProUGUI Description;
    public UnityEngine.UI.Image Image;
    // Update is called once per frame
    void Update()
    {
        if (Label) Label.text = Equipment != null ? Equipment.label : "";
        if (Description) Description.text = Equipment != null ? Equipment.description : "";
        if (Image) Image.sprite = Equipment != null ? Equipment.sprite : null;
    }
}
