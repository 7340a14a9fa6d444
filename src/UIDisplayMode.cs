// What the world UI currently shows.
public enum UIDisplayMode
{
	None,
	Alerts,
	Neutral
}
