/*
 * Contract for a display driven by current and maximum integer values.
 */
using UnityEngine;

public interface IResourceDisplay
{

	public void SetScale(int current, int max);
	public void SetCurrent(int current);
	public void Setmax(int max);
	

	

}
