using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine and game (every static back to its first value) and a data
/// folder of its own.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly List<KeyValuePair<FieldInfo, object>> sFirstValues =
        new[] { typeof(MetaMgr).Assembly, typeof(Host).Assembly }.SelectMany(a => a.GetTypes())
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle); return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly); })
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

    protected readonly string mDataPath = Directory.CreateTempSubdirectory().FullName;

    protected GameTest()
    {
        foreach (var first in sFirstValues)
        {
            object value = first.Value;
            // Collections and other objects made by the initializer are made anew.
            if (value != null && !(value is string) && !(value is Delegate) && !value.GetType().IsValueType && !value.GetType().IsArray && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                value = Activator.CreateInstance(value.GetType());
            first.Key.SetValue(null, value);
        }
        Application.persistentDataPath = mDataPath;
    }

    public void Dispose()
    {
        Directory.Delete(mDataPath, true);
    }

    protected static void RunStartup()
    {
        Host.RunStartupMethods(typeof(MetaMgr).Assembly);
    }

    /// <summary>The start-up methods, then the boot scene's objects, as the start builds them.</summary>
    protected static void BootScene()
    {
        RunStartup();
        Program.BuildBootScene();
    }

    protected static void Step(int frames = 1, float deltaTime = 1f / 60f)
    {
        for (int i = 0; i < frames; ++i)
            Host.Step(deltaTime);
    }

    /// <summary>What the game logs while the action runs.</summary>
    protected static string Log(Action action)
    {
        var old = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(old); }
        return log.ToString();
    }
}
