/// <summary>
/// Outfits of the standard kickers. The names match the shirt sprites and the textures in ShooterTextures.
/// </summary>
public enum OutfitType
{
	Classic = 0,
	Red,
	Blue,
	Green,
	Yellow,
	Orange,
	Purple,
	Black,
	White,
	Striped,
	Gold
}
