using System;
using System.Linq;
using UnityEngine;

/// <summary>
///  Plays the example's game as a player would, through the stand-in's frames and mouse button
/// </summary>
public static class Play
{
    /// <summary>
    ///  Starts the game from the example's boot scene and runs it a while, by default until the first
    ///  queue settles
    /// </summary>
    public static void Boot(bool keepSavedValues = false, float seconds = 1f)
    {
        UnityHost.Reset(keepSavedValues);
        Scenes.Register();
        UnityHost.LoadScene(Scenes.BOOT);
        Program.Wait(seconds);
    }

    public static ChunkController Chunk
    {
        get { return LevelManager.Instance.GetCurrentChunck(); }
    }

    public static CarController[] Cars
    {
        get { return Chunk.GetComponentsInChildren<CarController>(); }
    }

    /// <summary>
    ///  Frames until the condition holds, at most a minute of game time
    /// </summary>
    public static void WaitUntil(Func<bool> condition)
    {
        for (int i = 0; i < 3600 && !condition(); i++)
        {
            Program.Wait(1f / 60f);
        }
        if (!condition())
        {
            throw new TimeoutException();
        }
    }

    /// <summary>
    ///  Whether a truck on the current chunk's road, relative to the chunk, meets the condition
    /// </summary>
    private static bool AnyTruck(Func<Vector3, Vector3, bool> condition)
    {
        return Chunk.GetComponentsInChildren<EnemyTruckController>()
            .Select(t => t.transform)
            .Any(t => t.position.y < 1f && condition(t.position - Chunk.transform.position, t.forward));
    }

    /// <summary>
    ///  Taps when every truck is in the first half of a side along the lane, so the car gets past
    /// </summary>
    public static void TapWhenClear()
    {
        WaitUntil(() => !AnyTruck((p, forward) => Math.Abs(p.x) < 5f || (p.z - 18f) * forward.z > 0f));
        Program.Tap();
    }

    /// <summary>
    ///  Taps as a truck crosses the lane in front of the queue
    /// </summary>
    public static void TapIntoTruck()
    {
        WaitUntil(() => AnyTruck((p, forward) => Math.Abs(p.z - 10f) < 0.5f && Math.Abs(p.x) < 1f));
        Program.Tap();
    }

    /// <summary>
    ///  Sends every car of the current stage and waits for it to be won
    /// </summary>
    public static void WinStage()
    {
        SendAllCars();
        Program.Wait(3f);
    }

    /// <summary>
    ///  Sends every car of the current stage past the trucks
    /// </summary>
    public static void SendAllCars()
    {
        int cars = Cars.Length;
        for (int i = 0; i < cars; i++)
        {
            TapWhenClear();
            Program.Wait(0.5f);
        }
    }
}
