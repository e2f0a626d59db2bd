/*
 * Boots the game and holds global settings. Init hooks the game-over event, reads the saved audio
 * preference, gives the UI canvas to ScreenManager and loads the current level; Start then applies
 * the matching audio mixer snapshot. The sound toggle flips that preference, switches snapshots at
 * once and saves it. A game-over event replaces the current screen with the game-over screen.
 */
using UnityEngine;
using UnityEngine.Audio;
using DradaVia.Utils;
using UI;

/// <summary>
///  Handles all game logic. Used for initialization and state.
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    /// <summary>
    /// Length of one level chunk along z. CameraController uses it to place the camera at each pip
    /// and to slide one chunk per pip.
    /// </summary>
    public static float s_chunkSize = 117f;

    private bool m_audioEnabled = true;
    public bool m_AudioEnabled { get { return m_audioEnabled; } }

    private const string PREFS_AUDIO_STATE = "AudioState";

    [SerializeField]
    private Canvas m_canvas;
    [SerializeField]
    private AudioMixerSnapshot m_shapshotAllOn;
    [SerializeField]
    private AudioMixerSnapshot m_shapshotAllOff;

    /// <summary>
    ///  Dispose
    /// </summary>
    protected override void OnDestroy()
    {
        GameplayEvents.GameOver -= GameplayEvents_GameOver;
    }

    /// <summary>
    ///  Construcotr
    /// </summary>
    protected override void Init()
    {
        GameplayEvents.GameOver += GameplayEvents_GameOver;
        // Stored as an int with 1 meaning on; a missing preference defaults to 1, so audio starts
        // enabled.
        m_audioEnabled = PlayerPrefs.GetInt(PREFS_AUDIO_STATE, 1) == 1;

        UI.ScreenManager.Instance.SetRootCanvas(m_canvas);
        StartGame();
    }

    private void Start()
    {
        if (m_audioEnabled)
        {
            m_shapshotAllOn.TransitionTo(0f);
        }
        else
        {
            m_shapshotAllOff.TransitionTo(0f);
        }
    }

    /// <summary>
    ///  Received game over event
    /// </summary>
    private void GameplayEvents_GameOver()
    {
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAME_OVER, false);
    }

    /// <summary>
    ///  Starts the game
    /// </summary>
    public void StartGame()
    {
        // Passes firstBoot as true for the initial load, whereas ResetLevel passes false.
        LoadLevel(true);
    }

    /// <summary>
    ///  Loads specified level
    /// </summary>
    public void LoadLevel(bool firstBoot = false)
    {
        int lvl = LevelManager.Instance.m_CurrentLevel;
        LevelManager.Instance.LoadLevel(lvl, firstBoot);
    }

    /// <summary>
    ///  Resets the level
    /// </summary>
    private void ResetLevel()
    {
        // Restores normal time scale before reloading the current level.
        Time.timeScale = 1f;
        LevelManager.Instance.LoadLevel(LevelManager.Instance.m_CurrentLevel, false);
    }

    /// <summary>
    ///  Toggle game audio
    /// </summary>
    public bool ToggleAudio()
    {
        if (m_audioEnabled)
        {
            m_audioEnabled = false;
            m_shapshotAllOff.TransitionTo(0f);
        }
        else
        {
            m_audioEnabled = true;
            m_shapshotAllOn.TransitionTo(0f);
        }

        // Saved immediately so the choice persists across sessions.
        PlayerPrefs.SetInt(PREFS_AUDIO_STATE, (m_audioEnabled) ? 1 : 0);
        PlayerPrefs.Save();

        return m_audioEnabled;
    }
}
