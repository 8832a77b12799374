/// <summary>
/// Terrain elements of the special level, in the order of LevelManager's terrain element paths.
/// </summary>
public enum EnvironmentType
{
	Calavera = 0,
	Cangrejo,
	Diablillo,
	Frosty,
	Helado,
	Matojo,
	Mole,
	Ovni,
	PelotaPlaya,
	Penguin,
	Rabbit,
	Sarcofago,
	Sombrilla,
	TenisBall,
	Tomb
}
