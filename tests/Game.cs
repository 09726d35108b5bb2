// The test harness: a new run of the player in a fresh save folder, with the log kept to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string Save;

    public Game(string save = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "rpgtest-" + Guid.NewGuid().ToString("N"));
        Player.Reset(Save, typeof(LogoScene).Assembly);
        Debug.Logged += Log.Add;
    }

    /// <summary>Loads a scene as the start does.</summary>
    public Game Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        return this;
    }

    public int LogIndex(string line) { return Log.FindIndex(l => l.Contains(line)); }

    public void Dispose() { Debug.Logged -= Log.Add; }
}
