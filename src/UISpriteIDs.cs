/// <summary>
/// Sprite identifiers of the level UI (LevelManager names the type only).
/// </summary>
public enum UISpriteIDs
{
}
