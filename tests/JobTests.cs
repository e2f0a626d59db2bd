using System.Linq;
using PrilaLia;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
///  One test a job of the game, played through the example's scenes
/// </summary>
public class JobTests
{
    private static T Find<T>(string name) where T : Component
    {
        return Object.FindObjectsOfType<T>().Single(c => c.name == name);
    }

    [Fact]
    public void BootLoadsTheSavedLevelAndStage()
    {
        Play.Boot();
        Assert.Equal("GameScreen", Program.Screens());
        Assert.Equal(117f, Find<ChunkController>("Chunk_02").transform.position.z);
        Assert.NotNull(Object.FindObjectsOfType<Transform>().SingleOrDefault(t => t.name == "GrassPlane"));
        Assert.Equal(new[] { CarController.CarState.IDLE, CarController.CarState.IDLE }, Play.Cars.Select(c => c.m_State));
        Assert.InRange(Play.Cars[0].transform.position.z, -8.5f, -8f);

        PlayerPrefs.SetInt("CurrentLevel", 1);
        PlayerPrefs.SetInt("CurrentPip", 1);
        Play.Boot(true);
        Assert.Equal("Level_02", LevelManager.Instance.GetActiveLevelName());
        Assert.Equal("Chunk_02", Play.Chunk.name);
        Assert.Equal(77f, CameraController.Instance.transform.position.z, 2);
        Assert.Equal(2, Play.Cars.Length);
        Assert.InRange(Play.Cars[0].transform.position.z, 117f - 8.5f, 117f - 8f);
        Assert.NotNull(Object.FindObjectsOfType<Transform>().SingleOrDefault(t => t.name == "SnowPlane"));
    }

    [Fact]
    public void TapSendsTheFrontCarAndAHeldPressOneCarPerCooldown()
    {
        Play.Boot();
        EventSystem.current.currentSelectedGameObject = new GameObject("Button");
        Program.Tap();
        Assert.All(Play.Cars, c => Assert.Equal(CarController.CarState.IDLE, c.m_State));

        EventSystem.current.currentSelectedGameObject = null;
        Play.TapWhenClear();
        UnityHost.HoldMouseButton(true);
        Program.Wait(0.1f);
        UnityHost.HoldMouseButton(false);
        Assert.Equal(new[] { CarController.CarState.DRIVE, CarController.CarState.IDLE }, Play.Cars.Select(c => c.m_State));
        Program.Wait(0.5f);
        Assert.InRange(Play.Cars[1].transform.position.z, -8.5f, -8f);
    }

    [Fact]
    public void DrivingCarCurvesIntoTheNextSpaceInTheTimeOfItsCurve()
    {
        Play.Boot();
        Play.TapWhenClear();
        CarController car = Play.Cars[0];
        AudioSource sound = car.GetComponent<AudioSource>();
        // Frames of 1/30 s, not the fixed step.
        for (int i = 0; i < 60 && car.m_State != CarController.CarState.PARK; i++)
        {
            UnityHost.Step(1f / 30f);
        }
        float parkedAt = Time.time;
        Vector3 start = car.transform.position;
        for (int i = 0; i < 60 && sound.playCount == 0; i++)
        {
            UnityHost.Step(1f / 30f);
        }
        // The curve point, pushed 10 along z, and the first space.
        Vector3 curvePoint = new Vector3(0f, 0f, 56f);
        float curveTime = (Vector3.Distance(start, curvePoint) + Vector3.Distance(curvePoint, new Vector3(-10f, 0f, 50f))) / 55f;
        Assert.InRange(Time.time - parkedAt, curveTime, curveTime + 1f / 30f);
        Assert.Equal(CarController.CarState.PARK, car.m_State);
        Assert.Equal(-10f, car.transform.position.x, 2);
        Assert.Equal(50f, car.transform.position.z, 2);
        Assert.Equal("CarspinL", car.GetComponent<Animator>().playingState);
        Assert.Equal(1, sound.playCount);
    }

    [Fact]
    public void FilledStagePansTheCameraToTheNextChunk()
    {
        Play.Boot();
        EnemyTruckController truck = Play.Chunk.GetComponentsInChildren<EnemyTruckController>()[0];
        Camera camera = CameraController.Instance.GetComponent<Camera>();
        float lowestFov = camera.fieldOfView;
        Play.SendAllCars();
        for (int i = 0; i < 180; i++)
        {
            Program.Wait(1f / 60f);
            lowestFov = System.Math.Min(lowestFov, camera.fieldOfView);
        }
        Assert.Equal(60f, lowestFov, 0);
        Assert.Equal(70f, camera.fieldOfView);
        Assert.True(truck.GetComponent<Rigidbody>().velocity.magnitude > 0f);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentPip"));
        Assert.Equal(77f, CameraController.Instance.transform.position.z, 2);
        Assert.Equal("Chunk_02", Play.Chunk.name);
        Assert.Equal(3, Play.Cars.Length);
        Assert.Empty(Find<ChunkController>("Chunk_01").GetComponentsInChildren<CarController>());
    }

    [Fact]
    public void LastStageCompletesTheLevel()
    {
        Play.Boot();
        Play.WinStage();
        Play.WinStage();
        Assert.Equal("LevelCompleteScreen", Program.Screens());
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentPip"));
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(1, KWGameplay.GameProgressManager.Level);
        Assert.Equal(3, LevelManager.Instance.m_reorderableLevelList.Count);
    }

    [Fact]
    public void NextLevelReplacesTheOldScene()
    {
        Play.Boot();
        Play.WinStage();
        Play.WinStage();
        GameManager.Instance.LoadLevel();
        Program.Wait(0.1f);
        Assert.Equal("GameScreen", Program.Screens());
        Assert.Equal(3, Object.FindObjectsOfType<ChunkController>().Length);
        Assert.Equal("Level_02", LevelManager.Instance.GetActiveLevelName());
        Assert.Equal(0, LevelManager.Instance.m_CurrentPip);
        Assert.Equal(-40f, CameraController.Instance.transform.position.z, 2);
    }

    [Fact]
    public void CarHittingATruckEndsTheGame()
    {
        Play.Boot();
        float hitAt = 0f;
        float gameOverAt = 0f;
        GameplayEvents.CarHitTruck += () => hitAt = Time.time;
        GameplayEvents.GameOver += () => gameOverAt = Time.time;
        Play.TapIntoTruck();
        Program.Wait(0.5f);
        Assert.Equal(CarController.CarState.CRASH, Play.Cars[0].m_State);
        Assert.Contains(Play.Chunk.GetComponentsInChildren<EnemyTruckController>(), t => t.transform.position.y > 1f);
        Play.TapWhenClear();
        Assert.Equal(CarController.CarState.IDLE, Play.Cars[1].m_State);
        Program.Wait(2.5f);
        Assert.Equal("GameOverScreen", Program.Screens());
        Assert.InRange(gameOverAt - hitAt, 1.999f, 2f + 1f / 60f);
    }

    [Fact]
    public void RetryMakesTheStagePlayableAgain()
    {
        Play.Boot();
        Play.TapIntoTruck();
        Program.Wait(3f);
        GameplayEvents.SendPipReset();
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAMEPLAY_SCREEN);
        Program.Wait(1f);
        Assert.Equal("GameScreen", Program.Screens());
        Assert.Equal(new[] { CarController.CarState.IDLE, CarController.CarState.IDLE }, Play.Cars.Select(c => c.m_State));
        Play.TapWhenClear();
        Assert.Equal(CarController.CarState.DRIVE, Play.Cars[0].m_State);
    }

    [Fact]
    public void ReadiedChunkSpawnsTrucksSpreadAlongItsRoad()
    {
        Play.Boot(false, 3f / 60f);
        Transform[] trucks = Play.Chunk.GetComponentsInChildren<EnemyTruckController>().Select(t => t.transform).ToArray();
        Spline spline = Play.Chunk.GetComponentsInChildren<Spline>()[0];
        Assert.Equal(2, trucks.Length);
        Assert.Equal(0f, Vector3.Distance(spline.GetPoint(0f), trucks[0].position), 1);
        Assert.Equal(0f, Vector3.Distance(spline.GetPoint(0.5f), trucks[1].position), 1);
        Program.Wait(1f);
        Assert.Equal(new[] { 1.0, -1.0 }, trucks.Select(t => System.Math.Round(t.forward.x, 3)));
        Assert.Equal(new[] { 10f, 26f }, trucks.Select(t => t.position.z));
    }

    [Fact]
    public void ToggledAudioIsSavedAndAppliedAtTheNextBoot()
    {
        Play.Boot();
        Assert.Equal("AllOn", AudioMixerSnapshot.current.name);
        Assert.False(GameManager.Instance.ToggleAudio());
        Assert.Equal("AllOff", AudioMixerSnapshot.current.name);
        Play.Boot(true);
        Assert.False(GameManager.Instance.m_AudioEnabled);
        Assert.Equal("AllOff", AudioMixerSnapshot.current.name);
    }

    [Fact]
    public void ScreensArePushedBehindReplacedAndPopped()
    {
        Play.Boot();
        GameScreenManager.PushScreen(GameScreenManager.ScreenID.LEVEL_SELECT, true);
        Program.Wait(0.1f);
        Assert.Equal("LevelSelectScreen+GameScreen", Program.Screens());
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAME_OVER);
        Program.Wait(0.1f);
        Assert.Equal("LevelSelectScreen+GameOverScreen", Program.Screens());
        GameScreenManager.PopScreen();
        Program.Wait(0.1f);
        Assert.Equal("LevelSelectScreen", Program.Screens());
    }
}
