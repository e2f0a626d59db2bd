// Stand-in for GameProgressManager of the outside KWGameplay package, which can't be had: the furthest
// level the player has completed, kept in PlayerPrefs.
using UnityEngine;

namespace KWGameplay
{
    public class GameProgressManager
    {
        private const string PREFS_PROGRESS_LEVEL = "ProgressLevel";

        public static GameProgressManager Instance { get; } = new GameProgressManager();

        /// <summary>
        ///  The furthest level reached
        /// </summary>
        public static int Level
        {
            get { return PlayerPrefs.GetInt(PREFS_PROGRESS_LEVEL, 0); }
        }

        /// <summary>
        ///  Advances the furthest level and saves it
        /// </summary>
        public void LevelCompleted()
        {
            PlayerPrefs.SetInt(PREFS_PROGRESS_LEVEL, Level + 1);
            PlayerPrefs.Save();
        }
    }
}
