/// <summary>
/// Build of a kicker or goalkeeper (the kicker's shot power depends on it).
/// </summary>
public enum CharacterType
{
	THIN,
	STANDARD,
	BIG
}
