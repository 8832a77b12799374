/// <summary>
/// How a sprite sheet animation goes on after its last frame.
/// </summary>
public enum SpriteAnimMode
{
	Loop,
	Clamp
}
