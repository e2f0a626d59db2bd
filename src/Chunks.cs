using DradaVia.Utils;
using System.Collections.Generic;
using UnityEngine;

public static class Chunks
{
    public static Vector3 SCENARIO_START_OFFSET = Vector3.zero;
    public static Vector3 CHUNK_BETWEEN_OFFSET = Vector3.zero;
    public static Vector3 CHUNK_START_OFFSET = Vector3.zero;
    /// <summary>
    /// A fixed offset that can be combined with a level seed to vary chunk selection.
    /// </summary>
    public static int RandomSeedFudge = 360;

    // Manual chunk types
    public static string StarterChunk = "";
    public static string FinalChunk = "";
    public static string InBetweenChunk = "";

    // Default chunks for difficulty without level overrides
    public static List<string>[] ChunksByDifficulty =
    {
        new List<string>() { "Template" },
        new List<string>() { "Template" },
        new List<string>() { "Template" },
        new List<string>() { "Template" },
        new List<string>() { "Template" }
    };

    // Amount of chunks per level
    public static int[] ScenarioSizes = { 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };

    // Increasse difficult after X amount of levels
    public static int IncreaseDifficultEveryXLevels = 5;

    // Overrides the difficulty chunks on specfic levels
    public static List<string>[] LevelOverride =
    {
        new List<string>() {"Template", "Template", "Template", "Template", "Template" },
        new List<string>() {"Template" }
    };

    /// <summary>
    /// Will spawn simple (no car) chunks on specified levels
    /// </summary>
    public static string[] SimpleLevels =
    {
        "Level_01"
    };
}
