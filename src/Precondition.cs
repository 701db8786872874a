/*
 * Serializable conditions an AnimationComponent can name, stored by their member order.
 */
using UnityEngine;

[System.Serializable]
public enum Precondition
{
	any,hit,miss,air,ground,specialReleased
}
