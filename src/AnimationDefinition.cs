/// <summary>
/// One animation of a sprite sheet: its frames, speed, mode and atlas.
/// </summary>
[System.Serializable]
public class AnimationDefinition
{
	public string Name;
	public int StartFrame;
	public int EndFrame;
	public float Speed = 1.0f;
	public SpriteAnimMode Mode = SpriteAnimMode.Loop;
	public int AtlasID;
}
