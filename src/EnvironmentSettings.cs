/// <summary>
/// Settings of the special level, in the order of LevelManager's environment paths.
/// </summary>
public enum EnvironmentSettings
{
	Beach = 0,
	Desert,
	Fire,
	Ice,
	Standard
}
