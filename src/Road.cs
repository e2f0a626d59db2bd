using PrilaLia;
using UnityEngine;

/// <summary>
///  A road whose trucks loop its spline
/// </summary>
public class Road : MonoBehaviour
{
    [SerializeField]
    private GameObject m_truckPrefab;
    [SerializeField]
    private int m_truckCount = 1;
    [SerializeField]
    private float m_truckSpeed = 1f;

    /// <summary>
    ///  Spawns the trucks under the road, spread evenly along its spline
    /// </summary>
    private void Start()
    {
        Spline spline = GetComponent<Spline>();

        for (int i = 0; i < m_truckCount; i++)
        {
            float startingT = (float)i / m_truckCount;
            GameObject truck = Instantiate(m_truckPrefab, spline.GetPoint(startingT), Quaternion.identity);
            truck.transform.parent = transform;
            truck.GetComponent<ITruckInterface>().Init(this, spline, startingT, m_truckSpeed);
        }
    }
}
