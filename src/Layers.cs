/// <summary>
/// Layer names used by code.
/// </summary>
public static class Layers
{
    public const string Solid = "Solid";
}
