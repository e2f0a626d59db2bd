using UnityEngine;

namespace UI
{
    /// <summary>
    ///  Base of a screen shown by the ScreenManager
    /// </summary>
    public class Screen : MonoBehaviour
    {
    }
}
