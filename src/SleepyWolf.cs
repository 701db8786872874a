/// <summary>
/// The sleeping state of a wolf: AggroRadius's wake-up when the player comes near, enabled only
/// while the wolf sleeps.
/// </summary>
public class SleepyWolf : AggroRadius
{
}
