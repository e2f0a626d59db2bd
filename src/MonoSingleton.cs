using UnityEngine;

namespace DradaVia.Utils
{
    /// <summary>
    ///  A MonoBehaviour with one live instance, found or made on first use
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T s_instance;
        private bool m_initialized;

        /// <summary>
        ///  The live instance; else the one in the scene; else a new GameObject holding one
        /// </summary>
        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                    if (s_instance == null)
                    {
                        s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    s_instance.InitOnce();
                }
                return s_instance;
            }
        }

        /// <summary>
        ///  Constructor
        /// </summary>
        protected virtual void Awake()
        {
            if (s_instance == null)
            {
                s_instance = (T)this;
            }
            InitOnce();
        }

        /// <summary>
        ///  Runs Init the first time only
        /// </summary>
        private void InitOnce()
        {
            if (!m_initialized)
            {
                m_initialized = true;
                Init();
            }
        }

        /// <summary>
        ///  Set up of the instance, run once; nothing by default
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        ///  Dispose
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }
    }
}
