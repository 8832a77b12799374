/// <summary>
/// Kicker types. The special kickers 0..17 follow the rewards of AchieveManager; the kicker names
/// are localized at LocalizedID.Kicker_Chica_Pollo + kicker.
/// </summary>
public enum Kickers
{
	L_NONE = -1,
	L_ChicaPollo = 0,
	L_Vikingo,
	L_Ninja,
	L_Robot,
	L_Payaso,
	L_Skeleton,
	L_Cavernicola,
	L_Frankenstein,
	L_Astronauta,
	L_Hada,
	L_Anciana,
	L_Sumo,
	L_Pirata,
	L_Angel,
	L_CantanteRock,
	L_Minotauro,
	L_Panda,
	L_Bailarina,
	L_Standard_1 = 18,
	L_STANDAR = L_Standard_1,
	L_Standard_2 = 19,
	L_Standard_3,
	L_Standard_4
}
