/*
 * Runs the game headlessly for tests. Begin resets what one test could leave for the next: an
 * optional fresh prefs file, the captured log, every restorable static field, and the engine log
 * hook. Start then boots a scene and steps frames until that scene is active. Play runs input
 * scripts through ScriptPlayer, and Until and Find turn a missing scene or object into a failed
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    /// <summary>
    /// Holds every line that EngineHost logs during the current test and is emptied by Begin, so
    /// tests can check it for lines starting with "Exception".
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    /// <summary>
    /// Holds the values of every non-const, non-readonly static field in the assembly that declares
    /// GameSession, as read on the first Begin call.
    /// </summary>
    static Dictionary<FieldInfo, object> firstStatics;

    public static void Start(string scene, bool freshSave = true)
    {
        Begin(freshSave);
        Boot.Start(scene);
        if (scene != "SceneInitialization")
        {
            Until(scene, 30f);
        }
    }

    public static void Begin(bool freshSave = true)
    {
        if (freshSave)
        {
            // Each test gets a new, uniquely named temp file for the ARCHANGEL_PREFS variable, so
            // no save carries over. With freshSave false the earlier path stays, which is how
            // Restart keeps the save.
            Environment.SetEnvironmentVariable("ARCHANGEL_PREFS", Path.Combine(Path.GetTempPath(), "archangel-test-" + Guid.NewGuid().ToString("N") + ".json"));
        }
        Log.Clear();
        RestoreStatics();
        EngineHost.Log = line => Log.Add(line);
    }

    // Each test is a fresh start of the game: its static fields go back to the values they had at the first start.
    static void RestoreStatics()
    {
        if (firstStatics == null)
        {
            // On the first call this only records values and restores nothing. Open generic types
            // are skipped because their static fields cannot be read without type arguments.
            firstStatics = typeof(GameSession).Assembly.GetTypes()
                .Where(t => !t.ContainsGenericParameters)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .ToDictionary(f => f, f => f.GetValue(null));
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> field in firstStatics)
        {
            field.Key.SetValue(null, field.Value);
        }
    }

    public static void Restart(string scene)
    {
        Start(scene, false);
    }

    public static void Play(string script)
    {
        new ScriptPlayer(TextWriter.Null).Play(script);
    }

    public static void Until(string scene, float seconds)
    {
        // Counts 60 steps per second, so the 30 seconds passed by Start allow at most 1800 steps;
        // the loop stops as soon as the scene is active.
        for (int i = 0; i < seconds * 60 && SceneManager.GetActiveScene().name != scene; i++)
        {
            EngineHost.Step();
        }
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }

    public static GameObject Find(string name)
    {
        GameObject go = ScriptPlayer.Find(name);
        // Fails the test with a message naming the object instead of returning null.
        Assert.True(go != null, "no object named " + name);
        return go;
    }
}
