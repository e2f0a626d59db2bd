using DradaVia.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    ///  A stack of screens made under the root canvas; the last one is the current screen
    /// </summary>
    public class ScreenManager : MonoSingleton<ScreenManager>
    {
        private Canvas m_rootCanvas;
        private List<GameObject> m_screens = new List<GameObject>();

        /// <summary>
        ///  Sets the canvas screens are made under
        /// </summary>
        public void SetRootCanvas(Canvas canvas)
        {
            m_rootCanvas = canvas;
        }

        /// <summary>
        ///  Makes the screen from its resource path and puts it on the stack
        /// </summary>
        /// <param name="pushBehind">Put it under the current screen instead of over it</param>
        public Screen PushScreen(string path, bool pushBehind)
        {
            GameObject screen = Instantiate(Resources.Load<GameObject>(path), m_rootCanvas.transform);

            if (pushBehind && m_screens.Count > 0)
            {
                GameObject current = m_screens[m_screens.Count - 1];
                screen.transform.SetSiblingIndex(current.transform.GetSiblingIndex());
                m_screens.Insert(m_screens.Count - 1, screen);
            }
            else
            {
                m_screens.Add(screen);
            }

            return screen.GetComponent<Screen>();
        }

        /// <summary>
        ///  Removes the current screen, then pushes the new one
        /// </summary>
        public Screen ReplaceScreen(string path, bool pushBehind)
        {
            PopScreen();
            return PushScreen(path, pushBehind);
        }

        /// <summary>
        ///  Removes the current screen
        /// </summary>
        public void PopScreen()
        {
            if (m_screens.Count > 0)
            {
                Destroy(m_screens[m_screens.Count - 1]);
                m_screens.RemoveAt(m_screens.Count - 1);
            }
        }
    }
}
