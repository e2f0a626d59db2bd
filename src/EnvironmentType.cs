/// <summary>
///  Scenery of a chunk; the value indexes LevelManager's environment planes
/// </summary>
public enum EnvironmentType
{
    GRASS,
    DESERT,
    SNOW
}
