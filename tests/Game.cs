// The test harness: a new run of the player in a fresh save folder, with the log kept to read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
    public readonly List<string> Log = new List<string>();
    public readonly string Save;

    public Game(string save = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "rpgtest-" + Guid.NewGuid().ToString("N"));
        Player.Reset(Save, typeof(LogoScene).Assembly);
        Input.Joysticks = new[] { "Gamepad" };
        Debug.Logged += Log.Add;
    }

    /// <summary>Loads a scene as the start does.</summary>
    public Game Load(string scene)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        return this;
    }

    public int LogIndex(string line) { return Log.FindIndex(l => l.Contains(line)); }

    /// <summary>From the logo to the title, waiting until the loading has ended.</summary>
    public TitleScene BootToTitle()
    {
        Load("Scenes/LogoScene");
        Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title) != null
            && !LoadingManager.Instance.IsNowLoading, 1500), "the title was not reached");
        return SceneManager.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title);
    }

    /// <summary>From the logo through the title (agreeing to the EULA) to the field.</summary>
    public FieldScene StartGame()
    {
        var title = BootToTitle();
        if (title.IsEulaWait) { Press(yesNo: 1, frames: 1); }
        Input.Touch(new Vector2(100, 100), 1);
        Player.Run(2);
        Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field) != null
            && !LoadingManager.Instance.IsNowLoading && !SceneChangeManager.Instance.IsNowSceneChange, 1500), "the field was not reached");
        Player.Run(60);
        return SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
    }

    /// <summary>Holds the pad towards (x, y) for the frames, then lets go.</summary>
    public void Move(float x, float y, int frames)
    {
        var centre = new Vector2(667, 375);
        Input.Drag(centre, centre + new Vector2(x, y) * 100f, frames);
        Player.Run(frames + 1);
    }

    /// <summary>Moves the party through the game's map change (map, cell, direction 0 up 1 down 2 right 3 left).</summary>
    public void Teleport(int map, int x, int y, int dir)
    {
        SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetMapChange(map, x, y, dir);
        Assert.True(Player.RunUntil(() => !LoadingManager.Instance.IsNowLoading && OriginalGameData.Instance.UserMapID == map, 600));
        Player.Run(60);
    }

    /// <summary>Presses a controller key for one frame, then runs the frames.</summary>
    public void Key(eHardKeyKind key, int frames = 30)
    {
        Input.Hold(HardKeyManager.GetKeyCode(key), 1);
        Player.Run(frames);
    }

    /// <summary>A tap on a button object, as the start's press, select, yes and no, then the frames run.</summary>
    public void Press(UserUI.eButtonUniquType unique = UserUI.eButtonUniquType.None, int select = -1, int yesNo = -1, int frames = 30, int group = -1)
    {
        Program.TapButton(unique, select, yesNo, group);
        Player.Run(frames);
    }

    /// <summary>The text of a Text on a canvas.</summary>
    public string Text(UserUI.eUIKind canvas, string path)
    {
        return UIManager.Instance.GetUIChild<UnityEngine.UI.Text>(canvas, path).text;
    }

    /// <summary>The player's cell now.</summary>
    public Vector2 PlayerCell { get { return CharacterManager.Instance.CtrlMain.GetCell(); } }

    public void Dispose() { Debug.Logged -= Log.Add; }
}
