/// <summary>
/// Contract with one parameterless OnReset callback for implementing objects to provide.
/// </summary>
public interface IReset
{
	void OnReset();
}
