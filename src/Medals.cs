/// <summary>
/// Medals of a level, counted up from FAIL as the goal count passes each medal goal.
/// </summary>
public enum Medals
{
	FAIL = 0,
	BRONZE,
	SILVER,
	GOLD
}
