/// <summary>
/// Read-only health values: current HP, maximum HP, bonus health and a percentage.
/// </summary>
public interface IHealth
{
	public int HPLeft {get;}

	public int MaxHP {get;}

	public int BonusHealthLeft {get;}

	public float HPPercent {get;}
	

}
