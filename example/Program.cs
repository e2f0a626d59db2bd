// The start: does what the Unity player would (loads the boot scene, runs the frames, passes on the
// player's taps and button presses) and plays the game from typed commands, one a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    private const float FRAME = 1f / 60f;

    public static void Main()
    {
        Scenes.Register();
        GameplayEvents.GameStarted += () => Log("GameStarted");
        GameplayEvents.NextPip += () => Log("NextPip");
        GameplayEvents.LastCarParked += () => Log("LastCarParked");
        GameplayEvents.CleanLastChunk += () => Log("CleanLastChunk");
        GameplayEvents.PipReset += () => Log("PipReset");
        GameplayEvents.CarHitTruck += () => Log("CarHitTruck");
        GameplayEvents.GameOver += () => Log("GameOver");
        GameplayEvents.LevelComplete += () => Log("LevelComplete");
        GameplayEvents.CameraShake += (duration, amount, canLerp) => Log("CameraShake");
        UnityHost.LoadScene(Scenes.BOOT);
        Wait(2 * FRAME);
        Console.WriteLine(Status());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = (words.Length > 0) ? words[0] : "";
            float seconds = 0f;
            if (command == "quit")
            {
                return;
            }
            else if (command == "tap")
            {
                Tap();
            }
            else if (command == "wait" && words.Length > 1 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
            {
                Wait(seconds);
            }
            else if (command == "continue")
            {
                GameManager.Instance.LoadLevel();
                Wait(2 * FRAME);
            }
            else if (command == "retry")
            {
                GameplayEvents.SendPipReset();
                GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAMEPLAY_SCREEN);
                Wait(2 * FRAME);
            }
            else if (command == "audio")
            {
                GameManager.Instance.ToggleAudio();
            }
            else
            {
                Console.WriteLine((command == "wait") ? "wait needs a number of seconds" : "unknown command: " + line);
                continue;
            }
            Console.WriteLine(Status());
        }
    }

    private static void Log(string gameplayEvent)
    {
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:F2}s {1}", Time.time, gameplayEvent));
    }

    /// <summary>
    ///  Mouse button 0 held for one frame, then let go
    /// </summary>
    public static void Tap()
    {
        UnityHost.HoldMouseButton(true);
        UnityHost.Step(FRAME);
        UnityHost.HoldMouseButton(false);
    }

    /// <summary>
    ///  Frames at 60 a second
    /// </summary>
    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)Math.Round(seconds / FRAME); i++)
        {
            UnityHost.Step(FRAME);
        }
    }

    /// <summary>
    ///  The screens under the canvas, back to front
    /// </summary>
    public static string Screens()
    {
        Transform canvas = UnityEngine.Object.FindObjectOfType<Canvas>().transform;
        return string.Join("+", Enumerable.Range(0, canvas.childCount).Select(i => canvas.GetChild(i).name));
    }

    /// <summary>
    ///  Screens, level, stage, the current chunk's cars, camera and audio, on one line
    /// </summary>
    public static string Status()
    {
        LevelManager levels = LevelManager.Instance;
        string cars = (levels.GetLevelPipCount() == 0) ? "-"
            : string.Join(",", levels.GetCurrentChunck().GetComponentsInChildren<CarController>().Select(c => c.m_State));
        Camera camera = CameraController.Instance.GetComponent<Camera>();
        return string.Format(CultureInfo.InvariantCulture,
            "screens {0} | level {1} {2} | stage {3} of {4} | cars {5} | camera z {6:F1} fov {7:F0} | audio {8}",
            Screens(), levels.m_CurrentLevel, levels.GetActiveLevelName(), levels.m_CurrentPip + 1, levels.GetLevelPipCount(),
            cars, camera.transform.position.z, camera.fieldOfView, GameManager.Instance.m_AudioEnabled ? "on" : "off");
    }
}
