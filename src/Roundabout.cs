using UnityEngine;

/// <summary>
///  The roundabout of a chunk: its parking spaces, and a trigger that parks the cars driving in
/// </summary>
public class Roundabout : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_parkingSpaces;
    [SerializeField]
    private Transform m_curvePoint;

    public GameObject[] m_ParkingSpaces { get { return m_parkingSpaces; } }

    /// <summary>
    ///  A car entering is sent to its chunk's next parking space
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        ICarInterface car = other.GetComponent<ICarInterface>();
        if (car != null)
        {
            ChunkController chunk = GetComponentInParent<ChunkController>();
            car.Park(chunk.GetNextParkingSpace(), m_curvePoint.position);
        }
    }
}
