using DradaVia.Utils;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///  Holds the car prefabs that queues are filled from
/// </summary>
public class VehicleManager : MonoSingleton<VehicleManager>
{
    [SerializeField]
    private List<CarController> m_cars = new List<CarController>();

    /// <summary>
    ///  Gets a car prefab at random
    /// </summary>
    public CarController GetRandomCar()
    {
        return m_cars[Random.Range(0, m_cars.Count)];
    }
}
