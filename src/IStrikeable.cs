/*
 * Contract for objects that accept AttackData through Strike and report a 2D Position.
 */
using UnityEngine;

public interface IStrikeable
{
	void Strike(AttackData attackData);

	Vector2 Position { get; }
}
