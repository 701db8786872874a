/*
 * A tile list created as an asset, naming tiles that must not get ledges. Every ICollection member
 * forwards to the Exlude list, so the asset can be queried like a collection. Only the generic
 * enumerator creates the list when it is null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.Tilemaps;
[CreateAssetMenu(menuName ="LedgeExlusionList", fileName ="LedgeExlusionList",order =10)]
public class LedgeExlusionList : ScriptableObject,ICollection<TileBase>
{
    public List<TileBase> Exlude;

    public int Count => ((ICollection<TileBase>)Exlude).Count;

    public bool IsReadOnly => ((ICollection<TileBase>)Exlude).IsReadOnly;

    public void Add(TileBase item)
    {
        ((ICollection<TileBase>)Exlude).Add(item);
    }

    public void Clear()
    {
        ((ICollection<TileBase>)Exlude).Clear();
    }

    public bool Contains(TileBase item)
    {
        // LedgeGeneration.IsExluded calls this with the tile found at a cell.
        return ((ICollection<TileBase>)Exlude).Contains(item);
    }

    public void CopyTo(TileBase[] array, int arrayIndex)
    {
        ((ICollection<TileBase>)Exlude).CopyTo(array, arrayIndex);
    }

    public IEnumerator<TileBase> GetEnumerator()
    {
        // The list is created on demand, so enumerating an asset whose list was never assigned
        // yields nothing.
        if(Exlude == null)
        {
            Exlude = new List<TileBase>();
        }
        return ((ICollection<TileBase>)Exlude).GetEnumerator();
    }

    public bool Remove(TileBase item)
    {
        return ((ICollection<TileBase>)Exlude).Remove(item);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return ((ICollection<TileBase>)Exlude).GetEnumerator();
    }
}
