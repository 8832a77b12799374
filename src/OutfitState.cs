/// <summary>
/// State of an outfit: Blocked until the outfit before it is owned, then Purchasable, Available once bought.
/// </summary>
public enum OutfitState
{
	Blocked = 0,
	Purchasable,
	Available
}
