/*
 * Sets explicit up, down, left and right navigation for a grid of selectables each time the object
 * is enabled. Each direct child is a row made of its interactable selectables, and rows with none
 * are skipped. Changes to interactable take effect only at the next enable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NavigationGroupVertical : MonoBehaviour
{
    public Selectable OnSelectUp;
    public Selectable OnSelectDown;

    void OnEnable()
    {
        CalculateLayout();
    }

    void CalculateLayout()
    {
        var layout = new List<Selectable[]>();
        foreach (Transform t in transform)
        {
            var items = t.GetComponentsInChildren<Selectable>();
            items = items.Where(s => s.interactable).ToArray();
            if (items.Length > 0)
                layout.Add(items);
        }

        for (int i = 0; i < layout.Count; i++)
            for (int j = 0; j < layout[i].Length; j++)
            {
                layout[i][j].navigation = new Navigation
                {
                    selectOnUp = (i == 0) ? OnSelectUp : layout[i - 1][Mathf.Min(j, layout[i - 1].Length - 1)],
                    selectOnDown = (i == layout.Count - 1) ? OnSelectDown : layout[i + 1][Mathf.Min(j, layout[i + 1].Length - 1)],
                    selectOnLeft = j == 0 ? null : layout[i][j - 1],
                    selectOnRight = j == layout[i].Length - 1 ? null : layout[i][j + 1],
                    mode = Navigation.Mode.Explicit
                };
            }
    }


}
