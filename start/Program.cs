// The host's part: chooses the save folder, loads Scenes/LogoScene and runs frames while it reads
// commands from standard input, one a line (see README). At the end of its input it exits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        var save = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
        Player.Reset(save, typeof(LogoScene).Assembly);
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
                default: Console.WriteLine("unknown command: " + p[0]); break;
            }
        }
        return 0;
    }
}
