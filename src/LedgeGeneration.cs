/*
 * Places ledge markers from tilemaps. Generate first removes existing children, then scans every
 * cell in the Terrain bounds and instantiates Prefab as a child at each cell ValidSpot accepts. A
 * cell qualifies where open and solid space meet horizontally, neither tile is excluded, and the
 * two cells above are clear.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
public class LedgeGeneration : MonoBehaviour
{
    public Tilemap Terrain;
    public Tilemap SemiSolid;
    public Transform Prefab;
	public LedgeExlusionList Exluded;
	public void Generate()
	{
		Clear();
		foreach(var pos in Terrain.cellBounds.allPositionsWithin)
		{
			if (ValidSpot(pos))
			{
				Place(pos);
			}
		}
	}
	public void Clear()
	{
		// Children are collected first, because destroying them while iterating the transform
		// would change the set being enumerated.
		List<Transform> children = new List<Transform>();
		foreach(Transform child in transform)
		{
			children.Add(child);
		}
		children.ForEach(c => DestroyImmediate(c.gameObject));
	}
	public bool ValidSpot(Vector3Int spot)
	{
		//Can the player move from the spot
		//if there was the same type of tile on the left  there shouldnt be ledges
		//Can the player stand at spot
		if(IsOpen(spot)!= IsOpen(spot+ Vector3Int.right))
		{
			// Reached only at a solid/open boundary, for example solid at (3,0) and open at (4,0).
			// The pair is rejected if either tile is excluded, and otherwise kept only if (3,1)
			// and (4,1) are both open.
			if (IsExluded(spot) ||IsExluded(spot + Vector3Int.right))
				return false;
            return IsOpen(spot + Vector3Int.up) && IsOpen(spot + Vector3Int.up+ Vector3Int.right);
		}
		return false;

	}

	bool IsExluded(Vector3Int spot)
	{
		 var tile = Terrain.GetTile(spot);
		// Falls back to the semi-solid tile only when Terrain has no tile at this cell and a
		// SemiSolid map is assigned.
		if (tile == null && SemiSolid)
		{
            tile= SemiSolid.GetTile(spot);
		}

		if (tile == null)
		{
			return false;
		}
		return Exluded.Contains(tile);
	}

	bool IsOpen(Vector3Int spot)
	{
		// A semi-solid tile with a collider counts as closed. One with ColliderType None counts as
		// open.
		if(SemiSolid)
        return Terrain.GetTile(spot) == null && (SemiSolid.GetTile(spot)==null || SemiSolid.GetColliderType(spot) == Tile.ColliderType.None);
		return Terrain.GetTile(spot) == null;
	}

    public void Place(Vector3Int spot)
	{
		// CellToWorld gives the cell's corner, so half a unit is added on x and y.
		var position = Terrain.CellToWorld(spot)  +new Vector3(0.5f,0.5f);
		var ins = Instantiate(Prefab);
		ins.position = position;
		ins.SetParent(transform);
	}
}
