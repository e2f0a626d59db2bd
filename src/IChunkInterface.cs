/// <summary>
///  A chunk of a level
/// </summary>
public interface IChunkInterface
{
}
