/// <summary>
/// Serializable transition styles: two zip directions, a fade, or none.
/// </summary>
[System.Serializable]
public enum TransitionTypes
{
	ZipRight,
	ZipLeft,
	Fade,
	none
}
