using System;

/// <summary>
///  Events of the game's flow, raised by their Send methods
/// </summary>
public static class GameplayEvents
{
    public static event Action GameStarted;
    public static event Action NextPip;
    public static event Action LastCarParked;
    public static event Action CleanLastChunk;
    public static event Action PipReset;
    public static event Action CarHitTruck;
    public static event Action GameOver;
    public static event Action LevelComplete;
    public static event Action<float, float, bool> CameraShake;

    /// <summary>
    ///  A level's scene is loaded and its play begins
    /// </summary>
    public static void SendGameStartedEvent()
    {
        GameStarted?.Invoke();
    }

    /// <summary>
    ///  Play moves on to the next pip
    /// </summary>
    public static void SendNextPip()
    {
        NextPip?.Invoke();
    }

    /// <summary>
    ///  Every parking space of the pip is filled
    /// </summary>
    public static void SendLastCarParked()
    {
        LastCarParked?.Invoke();
    }

    /// <summary>
    ///  The pip left behind is cleared
    /// </summary>
    public static void SendCleanLastChunk()
    {
        CleanLastChunk?.Invoke();
    }

    /// <summary>
    ///  The current pip is played again
    /// </summary>
    public static void SendPipReset()
    {
        PipReset?.Invoke();
    }

    /// <summary>
    ///  A car hit a truck
    /// </summary>
    public static void SendCarHitTruck()
    {
        CarHitTruck?.Invoke();
    }

    /// <summary>
    ///  The game is lost
    /// </summary>
    public static void SendGameOverEvent()
    {
        GameOver?.Invoke();
    }

    /// <summary>
    ///  The last pip of the level is won
    /// </summary>
    public static void SendLevelCompleteEvent()
    {
        LevelComplete?.Invoke();
    }

    /// <summary>
    ///  Shakes the camera
    /// </summary>
    public static void SendCameraShake(float duration, float amount, bool canLerpAmount)
    {
        CameraShake?.Invoke(duration, amount, canLerpAmount);
    }
}
