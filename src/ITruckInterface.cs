using PrilaLia;
using UnityEngine;

/// <summary>
///  A truck looping a road
/// </summary>
public interface ITruckInterface
{
    void Init(Road roadParent, Spline spline, float startingT, float roadSpeed);
    void Collided(Vector3 hitDir);
}
