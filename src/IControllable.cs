/*
 * Contract for an object that accepts an InputToken through a write-only property.
 */
using UnityEngine;

public interface IControllable
{
	public InputToken InputToken
	{
		set;
	}
}
