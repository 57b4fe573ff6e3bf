using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the player does: the player's scene builders, frames of 1/60 s and its typed
/// commands, with what the program prints kept for the test to read.
/// </summary>
static class World
{
    private static bool _registered;
    private static StringWriter _output = new StringWriter();

    /// <summary>Starts afresh, runs the set-up, then loads the scene.</summary>
    public static void Load(string scene, Action setup = null)
    {
        if (!_registered)
        {
            Scenes.Register();
            _registered = true;
        }
        Host.Reset();
        _output = new StringWriter();
        Console.SetOut(_output);
        if (setup != null) setup();
        Host.Load(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Program.Execute(command), command);
    }

    public static string Output { get { return _output.ToString(); } }

    public static T Get<T>() where T : Component
    {
        Object[] found = Object.FindObjectsOfType(typeof(T));
        Assert.NotEmpty(found);
        return (T)found[0];
    }

    public static string Text(string path)
    {
        return ((TextMesh)GameObject.Find(path).GetComponent(typeof(TextMesh))).text;
    }
}

static class Bare
{
    /// <summary>An empty world with only the camera.</summary>
    public static void World()
    {
        global::World.Load("OpeningVideo");
        foreach (GameObject go in Host.Objects()) if (go.name != "Global Game Camera") Object.DestroyImmediate(go);
    }

    /// <summary>A component made from a prefab whose fields the set-up fills before it wakes.</summary>
    public static T Make<T>(Action<T> setup, params Type[] others) where T : Component
    {
        GameObject prefab = Host.Prefab(new GameObject(typeof(T).Name));
        foreach (Type other in others) prefab.AddComponent(other);
        T component = (T)prefab.AddComponent(typeof(T));
        if (setup != null) setup(component);
        return (T)Object.Instantiate(component);
    }
}
