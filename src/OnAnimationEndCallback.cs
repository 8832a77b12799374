/// <summary>
/// Called when a sprite sheet animation ends.
/// </summary>
public delegate void OnAnimationEndCallback();
