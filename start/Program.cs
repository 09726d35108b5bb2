// The host's part: chooses the save folder, loads Scenes/LogoScene and runs frames while it reads
// commands from standard input, one a line (see README). At the end of its input it exits.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main(string[] args)
    {
        var save = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Player.Reset(save, typeof(LogoScene).Assembly);
        // A controller is there, so the game reads the keys.
        Input.Joysticks = new[] { "Gamepad" };
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/LogoScene");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var p = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (p.Length == 0 || p[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            switch (p[0])
            {
                case "wait": Player.Run(int.Parse(p[1])); break;
                case "show": Console.Write(Player.Show()); break;
                case "press": TapButton((UserUI.eButtonUniquType)Enum.Parse(typeof(UserUI.eButtonUniquType), p[1]), -1, -1, p.Length > 2 ? int.Parse(p[2]) : -1); Player.Step(); break;
                case "select": TapButton(UserUI.eButtonUniquType.None, int.Parse(p[1]), -1, p.Length > 2 ? int.Parse(p[2]) : -1); Player.Step(); break;
                case "yes": TapButton(UserUI.eButtonUniquType.None, -1, 1); Player.Step(); break;
                case "no": TapButton(UserUI.eButtonUniquType.None, -1, 0); Player.Step(); break;
                case "tap": Input.Touch(new Vector2(Screen.width / 2f, Screen.height / 2f), 1); Player.Run(2); break;
                case "move":
                    var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
                    var towards = new Vector2(float.Parse(p[1]), float.Parse(p[2])).normalized * 100f;
                    Input.Drag(centre, centre + towards, int.Parse(p[3]) + 1);
                    Player.Run(int.Parse(p[3]) + 2);
                    break;
                case "hold":
                    var target = UIManager.Instance.GetUIChild<Transform>((UserUI.eUIKind)Enum.Parse(typeof(UserUI.eUIKind), p[1].Split('/')[0]), p[1].Substring(p[1].IndexOf('/') + 1)).gameObject;
                    var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
                    Input.Press(target, from, from + new Vector2(float.Parse(p[2]), 0), int.Parse(p[3]));
                    Player.Run(int.Parse(p[3]) + 1);
                    break;
                case "key":
                    var frames = p.Length > 2 ? int.Parse(p[2]) : 1;
                    Input.Hold(HardKeyManager.GetKeyCode((eHardKeyKind)Enum.Parse(typeof(eHardKeyKind), p[1])), frames);
                    Player.Run(frames);
                    break;
                default: Console.WriteLine("unknown command: " + p[0]); break;
            }
        }
        return 0;
    }

    /// <summary>
    /// A tap on a button object on the screen, as a finger's, in the next frame's Update phase: the
    /// button of that unique type and group, the Yes (1) or No (0), or row _select of the rows (the
    /// buttons with a select number, of that group or of none). A disabled button ignores it; a
    /// hidden one is not on the screen.
    /// </summary>
    public static void TapButton(UserUI.eButtonUniquType _unique, int _select, int _yesNo, int _group = -1)
    {
        var buttons = Object.FindObjectsOfType<ButtonController>().Where(b => b.UniqueType == _unique && b.YesNo == _yesNo
            && (_group >= 0 ? b.ButtonGroup == _group : _select < 0 || b.ButtonGroup < 0) && (_select < 0 || b.SelectNumber >= 0)).ToList();
        if (_select >= 0) buttons = buttons.Skip(_select).Take(1).ToList();
        var button = buttons.FirstOrDefault(b => b.GetComponent<Button>().interactable) ?? buttons.FirstOrDefault();
        if (button == null) Console.WriteLine("no such button on the screen");
        else Player.OnNextUpdate(() => button.GetComponent<Button>().Tap());
    }
}
