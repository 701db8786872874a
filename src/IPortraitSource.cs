/*
 * Contract exposing a read-only Portrait sprite for any implementing object.
 */
using UnityEngine;

public interface IPortraitSource
{
	public Sprite Portrait
	{
		get;
	}
}
