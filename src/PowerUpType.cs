/// <summary>
/// Power-up types, in the order of PowerUpTrigger.sPwUpNames and of the inventory's powerUps.
/// </summary>
public enum PowerUpType
{
	NONE = 0,
	TRIPLE_BALON,
	BALON_ORO,
	PARABOLA,
	CONGELACION,
	DESPEJADO,
	HILERA,
	SUMA3,
	RESTA,
	SUMA5
}
