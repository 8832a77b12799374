/// <summary>
/// State of a kicker kept in the inventory: a kicker to buy with coins, a bought one, or one won with a gold medal.
/// </summary>
public enum KickerState
{
	Purchasable = 0,
	Available,
	Achieved
}
