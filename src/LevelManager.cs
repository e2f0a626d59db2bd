/*
 * Tracks which level and which chunk within it (the "pip") the player is on, saves both to
 * PlayerPrefs, and loads each level's scene additively. Awake restores the saved level and pads
 * the level list with repeat entries so that index exists, and each LevelComplete event advances
 * the level. LoadLevel unloads the previous scene unless it is the initial boot, then a coroutine
 * waits for the new scene, gathers its chunks in name order, lays them out along z, swaps the
 * ground plane and readies the current chunk. PipCompleted steps through the chunks and calls
 * CompleteLevel after the last one.
 */
using DradaVia.Utils;
using KWGameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoSingleton<LevelManager>
{
    private const string PREFS_CURRENT_LEVEL = "CurrentLevel";
    private const string PREFS_CURRENT_PIP = "CurrentPip";
    [SerializeField] List<string> m_levels = new List<string>();

    bool m_firstTransition = true;

    /// <summary>
    /// The list that loading actually indexes; it grows at runtime as AddRepeatLevel appends
    /// copies.
    /// </summary>
    [HideInInspector] public List<MyReoderableList> m_reorderableLevelList;

    [Tooltip("Starts repeating levels X behind the max level")]
    [SerializeField] private int m_levelRepeatBuffer;
    private int m_currentLevel;
    public int m_CurrentLevel
    {
        get { return m_currentLevel; }
    }

    /// <summary>
    /// Chunks of the currently loaded scene, sorted by name, so the index in this list is the pip
    /// number.
    /// </summary>
    private List<ChunkController> m_loadedChunks = new List<ChunkController>();

    /// <summary>
    /// -1 until the first LoadLevel; a non-boot load unloads the scene at this index, so the first
    /// load must pass initialBoot true.
    /// </summary>
    private int m_lastLoadedLevel = -1;

    private int m_currentPip;
    public int m_CurrentPip
    {
        get { return m_currentPip; }
    }

    [Header("Environment Stuff")]
    [Header("0 = GRASS | 1 = DESERT | 2 = SNOW")]
    [SerializeField] private List<GameObject> m_envPlanes = new List<GameObject>();

    [SerializeField] private GameObject m_plane;
    private void Awake()
    {
        SetupRepeats();
        GameplayEvents.LevelComplete += GameplayEvents_LevelComplete;
        GameplayEvents.PipReset += GameplayEvents_PipReset;
        // Restoring the saved pip lets a resumed level continue at the chunk where the player left
        // off.
        m_currentPip = PlayerPrefs.GetInt(PREFS_CURRENT_PIP, 0);
    }

    protected override void OnDestroy()
    {
        GameplayEvents.LevelComplete -= GameplayEvents_LevelComplete;
        GameplayEvents.PipReset -= GameplayEvents_PipReset;
    }

    private void SetupRepeats()
    {
        if (PlayerPrefs.HasKey(PREFS_CURRENT_LEVEL))
        {
            m_currentLevel = PlayerPrefs.GetInt(PREFS_CURRENT_LEVEL);

        }
        else
        {
            m_currentLevel = 0;
            PlayerPrefs.SetInt(PREFS_CURRENT_LEVEL, m_currentLevel);
        }

        //Decide if we need to automatically add repeating levels
        if (m_currentLevel >= (m_reorderableLevelList.Count - 1))
        {
            // Example: 10 entries and saved level 12 gives 12 - 9 = 3 repeats, so the list reaches
            // 13 entries and index 12 is valid.
            int relativeLvl = m_currentLevel - (m_reorderableLevelList.Count - 1);
            for (int i = 0; i < relativeLvl; i++)
            {
                AddRepeatLevel();
            }
        }
        // Flushes both the possibly new level key and any earlier writes to disk.
        PlayerPrefs.Save();
    }

    protected override void Init()
    {
    }

    private void GameplayEvents_LevelComplete()
    {
        m_currentLevel++;
        PlayerPrefs.SetInt(PREFS_CURRENT_LEVEL, m_currentLevel);
        //Decide if we need to add the repeats
        if (m_currentLevel >= (m_reorderableLevelList.Count - 1))
        {
            AddRepeatLevel();
        }
    }

    public void LoadLevel(int levelToLoad, bool initialBoot)
    {
        //This check is to unload levels if we are unloading any, etc
        if (!initialBoot)
            ClearAndUnloadScene(m_reorderableLevelList[m_lastLoadedLevel].stringvalue);


        // The load finishes later in the coroutine, but the index is recorded now so the next call
        // knows which scene to unload.
        StartCoroutine(LoadSceneAsync(m_reorderableLevelList[levelToLoad].stringvalue, initialBoot));

        m_lastLoadedLevel = levelToLoad;
    }

    private void ClearAndUnloadScene(string levelToUnload)
    {
        for (int i = 0; i < m_loadedChunks.Count; i++)
        {
            Destroy(m_loadedChunks[i].gameObject);
        }

        m_loadedChunks.Clear();
        SceneManager.UnloadSceneAsync(levelToUnload);
    }

    #region Position Chunks
    IEnumerator LoadSceneAsync(string sceneName, bool initialBoot)
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }

        // Ordinal name sort gives the pip order, so "Chunk10" sorts before "Chunk2".
        m_loadedChunks.AddRange(FindObjectsOfType<ChunkController>());
        m_loadedChunks.Sort(delegate (ChunkController p1, ChunkController p2)
        {
            return String.Compare(p1.gameObject.name, p2.gameObject.name, StringComparison.Ordinal);
        });

        // The first chunk's environment picks the ground plane, so a level scene needs at least
        // one chunk.
        UpdatePlane(m_loadedChunks[0].m_environmentType);

        GameplayEvents.SendGameStartedEvent();
        // A level switch starts at pip 0 and replaces the screen; the initial boot keeps the saved
        // pip and pushes the gameplay screen.
        if (!initialBoot)
        {
            ResetPipForLevel();
            GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.GAMEPLAY_SCREEN, false);
        }
        else
        {
            GameScreenManager.PushScreen(GameScreenManager.ScreenID.GAMEPLAY_SCREEN, false);
        }
        // Chunks must be positioned before the camera is placed and the current chunk is readied
        // and given cars.
        PositionPips();
        CameraController.Instance.PositionCameraStart();
        SetupLevelPip(m_currentPip);
        SpawnChunkCars();
    }
    #endregion

    #region Request Current Level
    public int GetCurrentLevel()
    {
        return m_currentLevel;
    }
    #endregion

    #region Repeats
    /// <summary>
    /// Appends a copy of the entry m_levelRepeatBuffer places from the end. Example: 10 entries,
    /// buffer 3 copies entry 7 and the list grows to 11. If the buffer reaches past the start,
    /// entry 0 is copied instead; a buffer of 0 copies the last entry.
    /// </summary>
    private void AddRepeatLevel()
    {
        for (int i = m_reorderableLevelList.Count - 1; i >= 0; i--)
        {
            if (i == 0 || i <= (m_reorderableLevelList.Count - m_levelRepeatBuffer))
            {
                string toGrab = m_reorderableLevelList[i].stringvalue;
                m_reorderableLevelList.Add(new MyReoderableList(toGrab));
                break;
            }
        }
    }
    #endregion

    public string GetActiveLevelName()
    {
        return m_reorderableLevelList[m_currentLevel].stringvalue;
    }

    private string GetNextLevelName()
    {
        // At most one repeat is added, which is enough because nextLevel equals the old count when
        // it is out of range.
        int nextLevel = m_currentLevel + 1;
        if (nextLevel >= m_reorderableLevelList.Count)
        {
            AddRepeatLevel();
        }

        return m_reorderableLevelList[nextLevel].stringvalue;
    }

    private void ResetPipForLevel()
    {
        m_currentPip = 0;
        PlayerPrefs.SetInt(PREFS_CURRENT_PIP, m_currentPip);
    }

    #region Level Pips
    private void PositionPips()
    {
        int pipCount = m_loadedChunks.Count;
        for (int i = 0; i < pipCount; i++)
        {
            Vector3 pipPosition = m_loadedChunks[i].transform.position;
            // Only z changes: chunk i sits at i chunk lengths, e.g. chunk 3 at 3 * s_chunkSize,
            // keeping its own x and y.
            pipPosition.z = GameManager.s_chunkSize * i;
            m_loadedChunks[i].transform.position = pipPosition;
        }
    }

    public void SetupLevelPip(int pip)
    {
        // The chunk readied is always the one at m_currentPip.
        m_loadedChunks[m_currentPip].ReadyChunk();
    }

    public void ResetLevelPip()
    {
        m_loadedChunks[m_currentPip].ResetChunk();
    }

    public int GetLevelPipCount()
    {
        return m_loadedChunks.Count;
    }

    public void SpawnChunkCars()
    {
        m_loadedChunks[m_currentPip].SpawnCars();
    }

    public void PipCompleted()
    {
        m_currentPip++;
        PlayerPrefs.SetInt(PREFS_CURRENT_PIP, m_currentPip);
        // With 4 chunks, finishing pip 3 makes the pip 4, equal to the count, so the level
        // completes; otherwise the next chunk is announced and readied.
        if (m_currentPip == GetLevelPipCount())
        {
            CompleteLevel();
        }
        else
        {
            MoveToNextPip();
            SetupLevelPip(m_currentPip);
        }

    }

    private void MoveToNextPip()
    {
        GameplayEvents.SendNextPip();
    }

    private void GameplayEvents_PipReset()
    {
        ResetLevelPip();
    }

    public void CompleteLevel()
    {
        m_currentPip = 0;
        PlayerPrefs.SetInt(PREFS_CURRENT_PIP, m_currentPip);
        // Overall progress is advanced only when the level just played is the one
        // GameProgressManager is on, not on a replay of an earlier level.
        if (GameProgressManager.Level == m_currentLevel)
            GameProgressManager.Instance.LevelCompleted();
        GameplayEvents.SendLevelCompleteEvent();
        GameScreenManager.ReplaceScreen(GameScreenManager.ScreenID.LEVEL_COMPLETE, false);
    }

    public void ClearLastChunk()
    {
        GameplayEvents.SendCleanLastChunk();
        // Cleans the chunk just left, one behind the current pip, so this needs m_currentPip of at
        // least 1.
        m_loadedChunks[(m_currentPip - 1)].CleanChunk();
    }
    #endregion

    private void UpdatePlane(EnvironmentType newEnv)
    {
        Vector3 planePos = m_plane.transform.position;
        Quaternion planeRot = m_plane.transform.rotation;
        // The environment value indexes m_envPlanes, and the new plane takes the old one's
        // position and rotation before the old one is destroyed.
        GameObject newPlane = Instantiate(m_envPlanes[(int)newEnv],planePos,planeRot);
        Destroy(m_plane);
        m_plane = newPlane;
    }
    public ChunkController GetCurrentChunck()
    {
        return m_loadedChunks[m_currentPip];
    }
}
