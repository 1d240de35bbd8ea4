/*
 * Gives each test a clean game. Fresh resets the engine, writes every mutable static field of the
 * game assembly back to its first-seen value, seeds Random, captures stderr and points the save at
 * a new temp folder. Start adds a boot of scene 0 and a run of frames, and returns the folder so a
 * test can restart on the same data. Find searches the live hierarchy by path suffix. Parallel
 * test runs are turned off because every test shares these statics and the one engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in the engine stand-in for one test: a fresh engine, fresh game statics (singletons,
// events, flags) and a new empty data folder; the scenes are the host's.
public static class GameHost
{
    /// <summary>
    /// Filled on the first Fresh, right after the engine reset and before any boot, so later Fresh
    /// calls only write those first values back.
    /// </summary>
    private static Dictionary<FieldInfo, object> _statics;

    // What the game wrote as errors and exceptions since the last Fresh.
    public static StringWriter Errors = new StringWriter();

    public static string Fresh(string dataPath = null)
    {
        EngineHost.Reset();
        RestoreStatics();
        // A fixed seed makes UnityEngine.Random give the same sequence on every run.
        UnityEngine.Random.InitState(1);
        Errors = new StringWriter();
        Console.SetError(Errors);
        // With no folder given, a new folder with a GUID name is made under the temp path. Passing
        // a returned folder back keeps its save.
        dataPath ??= Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        SaveDataManager.PATH_DATA = dataPath + "/SAVE.dat";
        Scenes.Register();
        return dataPath;
    }

    // Boots scene 0 and runs the given seconds of frames.
    public static string Start(float seconds, string dataPath = null)
    {
        dataPath = Fresh(dataPath);
        EngineHost.Boot(dataPath);
        EngineHost.Wait(seconds);
        return dataPath;
    }

    public static GameObject Find(string pathEnd)
    {
        // Walks every root depth-first and returns the first active object whose full path ends
        // with pathEnd, or null. The match is a plain string suffix, not a comparison of whole
        // names.
        return EngineHost.RootObjects().SelectMany(r => All(r.transform))
            .Where(t => t.gameObject.activeInHierarchy && PathOf(t).EndsWith(pathEnd)).Select(t => t.gameObject).FirstOrDefault();
    }

    private static IEnumerable<Transform> All(Transform t)
    {
        // Yields the node first, then each child's subtree in order.
        return new[] { t }.Concat(t.Cast<Transform>().SelectMany(All));
    }

    private static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    private static void RestoreStatics()
    {
        if (_statics == null)
        {
            _statics = new Dictionary<FieldInfo, object>();
            Assembly game = typeof(SaveDataManager).Assembly;
            IEnumerable<Type> types = game.GetTypes().Where(t => !t.ContainsGenericParameters);
            // Adds closed generic base types such as BaseDialog<ControlDialog>, because their
            // statics, like Instance, exist once per closed type, while GetTypes lists only open
            // definitions.
            IEnumerable<Type> closed = game.GetTypes().SelectMany(t => new[] { t.BaseType }).Where(b => b != null && b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == game);
            foreach (Type type in types.Concat(closed).Distinct())
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are left out of the snapshot.
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        _statics[f] = f.GetValue(null);
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in _statics)
        {
            pair.Key.SetValue(null, pair.Value);
        }
    }
}
