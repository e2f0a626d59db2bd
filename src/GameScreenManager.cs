using UI;
using DradaVia.Utils;

/// <summary>
///  Handles all game screens
/// </summary>
public static class GameScreenManager
{
    public enum ScreenID
    {
        NONE,
        START_SCREEN,
        GAMEPLAY_SCREEN,
        LEVEL_COMPLETE,
        GAME_OVER,
        LEVEL_SELECT
    }

    /// <summary>
    /// Order must match ScreenID exactly, since a screen's index selects its resource path here.
    /// </summary>
    public static string[] ScreenNames =
    {
        "NONE",
        "Prefabs/Screens/StartScreen",
        "Prefabs/Screens/GameScreen",
        "Prefabs/Screens/LevelCompleteScreen",
        "Prefabs/Screens/GameOverScreen",
        "Prefabs/Screens/LevelSelectScreen",
    };

    /// <summary>
    ///  Push a new screen onto the stack
    /// </summary>
    /// <param name="screen">Level to push</param>
    /// <param name="pushBehind">Display in front or behind current screen</param>
    /// <returns>The screen</returns>
    public static Screen PushScreen(ScreenID screen, bool pushBehind = false)
    {
        string name = GetScreenName(screen);
        return ScreenManager.Instance.PushScreen(name, pushBehind);
    }

    /// <summary>
    ///  Remove the current screen and push a new screen onto the stack
    /// </summary>
    /// <param name="screen">Level to swap in</param>
    /// <param name="pushBehind">Display in front or behind current screen</param>
    /// <returns></returns>
    public static Screen ReplaceScreen(ScreenID screen, bool pushBehind = false)
    {
        string name = GetScreenName(screen);
        return ScreenManager.Instance.ReplaceScreen(name, pushBehind);
    }

    /// <summary>
    ///  Remove the current screen
    /// </summary>
    public static void PopScreen()
    {
        ScreenManager.Instance.PopScreen();
    }

    /// <summary>
    ///  Get the string of the name of the screen
    /// </summary>
    private static string GetScreenName(ScreenID screen)
    {
        // The enum value is used directly as the array index, so adding a screen needs a path in
        // the same position.
        return ScreenNames[(int)screen];
    }
}
