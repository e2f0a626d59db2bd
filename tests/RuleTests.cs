using System.Linq;
using System.Reflection;
using PrilaLia;
using UnityEngine;
using Xunit;

// The engine stand-in's world is static: one collection, no parallel runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
///  The rules the jobs rest on: the level list's repeats, the screen stack and a truck on a road
/// </summary>
public class RuleTests
{
    public RuleTests()
    {
        UnityHost.Reset();
    }

    private static void Set(object target, string field, object value)
    {
        for (System.Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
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
            Set(manager, "m_levelRepeatBuffer", repeatBuffer);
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

        // A saved level past the list at wake adds as many repeats as it needs.
        UnityHost.Reset();
        PlayerPrefs.SetInt("CurrentLevel", 4);
        manager = LoadLevelManager(1, "A", "B");
        Assert.Equal(new[] { "A", "B", "B", "B", "B" }, Names(manager));
        Assert.Equal("B", manager.GetActiveLevelName());
    }

    [Fact]
    public void ScreenStackPushesBehindReplacesAndPops()
    {
        var canvas = new GameObject("Canvas").AddComponent<Canvas>();
        UI.ScreenManager.Instance.SetRootCanvas(canvas);
        string[] Shown()
        {
            UnityHost.Step();
            return Enumerable.Range(0, canvas.transform.childCount).Select(i => canvas.transform.GetChild(i).name).ToArray();
        }

        GameScreenManager.PushScreen(GameScreenManager.ScreenID.GAMEPLAY_SCREEN);
        GameScreenManager.PushScreen(GameScreenManager.ScreenID.LEVEL_SELECT, true);
        Assert.Equal(new[] { "LevelSelectScreen", "GameScreen" }, Shown());
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAME_OVER);
        Assert.Equal(new[] { "LevelSelectScreen", "GameOverScreen" }, Shown());
        GameScreenManager.PopScreen();
        Assert.Equal(new[] { "LevelSelectScreen" }, Shown());
    }

    /// <summary>
    ///  A road at x with a 10 by 10 square spline and one truck
    /// </summary>
    private static Transform MakeRoad(float x, float speed, GameObject truckPrefab)
    {
        var road = new GameObject("Road");
        road.transform.position = new Vector3(x, 0f, 0f);
        Set(road.AddComponent<Spline>(), "m_points",
            new[] { Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(0f, 0f, 10f) });
        Road component = road.AddComponent<Road>();
        Set(component, "m_truckPrefab", truckPrefab);
        Set(component, "m_truckSpeed", speed);
        return road.transform;
    }

    private static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
    }

    [Fact]
    public void TruckLoopsItsSplineAndWrapsBackwardsForNegativeSpeed()
    {
        GameObject truckPrefab = UnityHost.CreatePrefab("Truck");
        truckPrefab.AddComponent<EnemyTruckController>();
        truckPrefab.AddComponent<Rigidbody>();
        truckPrefab.AddComponent<AudioSource>();
        Transform forwardRoad = MakeRoad(0f, 2.5f, truckPrefab);
        Transform backwardRoad = MakeRoad(100f, -2.5f, truckPrefab);

        // A quarter lap a second, in frames of a quarter second: the fifth frame reaches a quarter.
        for (int i = 0; i < 5; i++)
        {
            UnityHost.Step(0.25f);
        }
        Transform truck = forwardRoad.GetChild(0);
        AssertNear(new Vector3(10f, 0f, 0f), truck.position);
        AssertNear(new Vector3(1f, 0f, 0f), truck.forward);
        Transform backwardTruck = backwardRoad.GetChild(0);
        AssertNear(new Vector3(100f, 0f, 10f), backwardTruck.position);
        AssertNear(new Vector3(0f, 0f, 1f), backwardTruck.forward);

        // Past t = 1 the truck starts the loop again from 0.
        for (int i = 0; i < 14; i++)
        {
            UnityHost.Step(0.25f);
        }
        AssertNear(new Vector3(2.5f, 0f, 0f), truck.position);
    }
}
