/*
 * Named spawn point with a transition type; Enter fires OnEnter if it is assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class Entrance : MonoBehaviour
{
	public string EntranceName = "1";
	public TransitionTypes transition = TransitionTypes.ZipLeft;
	public UnityEvent OnEnter;

	public void Enter()
	{
		OnEnter?.Invoke();
	}
}
