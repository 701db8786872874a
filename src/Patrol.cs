/// <summary>
/// The walking state of wolves and grouped enemies: GombaAI's walk, turning at walls.
/// </summary>
public class Patrol : GombaAI
{
}
