// Stand-in for Unity's Time, Input, PlayerPrefs, Resources, coroutines (Coroutine, WaitForSeconds,
// AsyncOperation) and inspector attributes: just what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Input
    {
        public static bool GetMouseButton(int button)
        {
            return button == 0 && UnityHost.s_mouseHeld;
        }
    }

    /// <summary>
    ///  Saved values in a file beside the program, written at each change so they survive a restart
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> s_values;

        private static string FilePath { get { return Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); } }

        private static Dictionary<string, int> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                        : new Dictionary<string, int>();
                }
                return s_values;
            }
        }

        internal static void Reload(bool deleteFile)
        {
            s_values = null;
            if (deleteFile)
            {
                File.Delete(FilePath);
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    ///  Loads the prefabs shipped under Resources/ beside the program; each is a blank placeholder
    ///  that becomes an empty prefab of its file's name
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> s_loaded = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            if (!s_loaded.ContainsKey(path))
            {
                bool found = File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab"));
                s_loaded[path] = found ? UnityHost.CreatePrefab(Path.GetFileName(path)) : null;
            }
            return s_loaded[path] as T;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    /// <summary>
    ///  A routine run a step at each frame after Update, until it ends, is stopped or its owner goes
    /// </summary>
    public class Coroutine
    {
        internal readonly MonoBehaviour m_owner;
        internal bool m_done;
        private readonly IEnumerator m_routine;
        private object m_waitFor;
        private float m_resumeAt;
        private int m_frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_routine = routine;
            UnityHost.s_coroutines.Add(this);
            Advance();
        }

        private void Advance()
        {
            m_frame = UnityHost.s_frame;
            if (!m_routine.MoveNext())
            {
                m_done = true;
                return;
            }
            m_waitFor = m_routine.Current;
            var wait = m_waitFor as WaitForSeconds;
            m_resumeAt = (wait != null) ? Time.time + wait.m_seconds : 0f;
        }

        internal void Resume()
        {
            if (m_done || m_owner == null)
            {
                m_done = true;
                return;
            }
            var operation = m_waitFor as AsyncOperation;
            if (m_frame != UnityHost.s_frame && Time.time >= m_resumeAt && (operation == null || operation.isDone))
            {
                Advance();
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { }
}

namespace Unity.Collections
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class ReadOnlyAttribute : System.Attribute { }
}
