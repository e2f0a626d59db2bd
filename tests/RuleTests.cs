using System.Linq;
using PrilaLia;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static: one collection, no parallel runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
///  The rules the jobs rest on: the level list's repeats and trucks on their roads
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        UnityHost.Reset();
    }

    /// <summary>
    ///  A LevelManager woken in a scene with the given repeat buffer and level list
    /// </summary>
    private static LevelManager LoadLevelManager(int repeatBuffer, params string[] levels)
    {
        LevelManager manager = null;
        UnityHost.RegisterScene("Levels", () =>
        {
            manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            manager.m_reorderableLevelList = levels.Select(l => new MyReoderableList(l)).ToList();
            manager.Set("m_levelRepeatBuffer", repeatBuffer);
        });
        UnityHost.LoadScene("Levels");
        return manager;
    }

    private static string[] Names(LevelManager manager)
    {
        return manager.m_reorderableLevelList.Select(l => l.stringvalue).ToArray();
    }

    [Fact]
    public void LevelListRepeatsFromTheBufferOrTheFirstEntry()
    {
        LevelManager manager = LoadLevelManager(2, "A", "B", "C");
        GameplayEvents.SendLevelCompleteEvent();
        Assert.Equal(new[] { "A", "B", "C" }, Names(manager));
        GameplayEvents.SendLevelCompleteEvent();
        Assert.Equal(new[] { "A", "B", "C", "B" }, Names(manager));
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));

        UnityHost.Reset();
        manager = LoadLevelManager(5, "A", "B");
        GameplayEvents.SendLevelCompleteEvent();
        Assert.Equal(new[] { "A", "B", "A" }, Names(manager));

        // The default buffer of 0 repeats the last entry.
        UnityHost.Reset();
        manager = LoadLevelManager(0, "A", "B");
        GameplayEvents.SendLevelCompleteEvent();
        Assert.Equal(new[] { "A", "B", "B" }, Names(manager));

        // A saved level past the list at wake adds as many repeats as it needs.
        UnityHost.Reset();
        PlayerPrefs.SetInt("CurrentLevel", 4);
        manager = LoadLevelManager(1, "A", "B");
        Assert.Equal(new[] { "A", "B", "B", "B", "B" }, Names(manager));
        Assert.Equal("B", manager.GetActiveLevelName());
    }

    /// <summary>
    ///  A road at x with a 10 by 10 square spline and one truck
    /// </summary>
    private static Transform MakeRoad(float x, float speed, GameObject truckPrefab)
    {
        var road = new GameObject("Road");
        road.transform.position = new Vector3(x, 0f, 0f);
        road.AddComponent<Spline>().Set("m_points",
            new[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 10f) });
        road.AddComponent<Road>().Set("m_truckPrefab", truckPrefab).Set("m_truckSpeed", speed);
        return road.transform;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void TrucksLoopWrapRunBackwardsAndKnockEachOther()
    {
        GameObject truckPrefab = UnityHost.CreatePrefab("Truck");
        truckPrefab.tag = "EnemyTruck";
        truckPrefab.AddComponent<EnemyTruckController>();
        truckPrefab.AddComponent<Rigidbody>();
        truckPrefab.AddComponent<AudioSource>();
        truckPrefab.AddComponent<BoxCollider>();
        Transform[] roads = { MakeRoad(0f, 2.5f, truckPrefab), MakeRoad(0f, -2.5f, truckPrefab), MakeRoad(100f, 2.5f, truckPrefab) };

        // A quarter lap a second, in frames of a quarter second: the fifth frame reaches a quarter.
        // The two trucks on the same square start together but do not knock each other so soon.
        for (int i = 0; i < 5; i++)
        {
            UnityHost.Step(0.25f);
        }
        Transform truck = roads[0].GetChild(0);
        Transform backwardTruck = roads[1].GetChild(0);
        AssertNear(new Vector3(10f, 0f, 0f), truck.position);
        AssertNear(new Vector3(1f, 0f, 0f), truck.forward);
        AssertNear(new Vector3(0f, 0f, 10f), backwardTruck.position);
        AssertNear(new Vector3(0f, 0f, 1f), backwardTruck.forward);

        // They meet at the far corner and knock each other off; past t = 1 the third starts again from 0.
        for (int i = 0; i < 14; i++)
        {
            UnityHost.Step(0.25f);
        }
        Assert.True(truck.position.y > 1f && backwardTruck.position.y > 1f);
        AssertNear(new Vector3(102.5f, 0f, 0f), roads[2].GetChild(0).position);
    }
}
