using UnityEngine;

/// <summary>
///  A car of the queue
/// </summary>
public interface ICarInterface
{
    void Init(float carSpeed, ChunkController chunkController, int carNum);
    void Park(Vector3 parkingSpace, Vector3 curvePoint);
}
