// The host: plays Unity's part for the game. It holds the build's scene list, runs the frames and
// takes a player's commands from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
        Scenes.Register();
        EngineHost.Boot(dataPath);

        string line = Console.ReadLine();
        if (line == null)
        {
            EngineHost.Wait(5);
            Console.WriteLine(Device.Screen());
        }
        for (; line != null; line = Console.ReadLine())
        {
            if (!Run(line.Trim()))
            {
                break;
            }
        }
        EngineHost.Quit();
    }

    // 执行一条命令，quit 时返回 false
    private static bool Run(string line)
    {
        string[] parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "tap": Device.Tap(arg); break;
            case "hold": Device.Hold(arg); break;
            case "release": Device.Release(arg); break;
            case "type":
                string[] typed = arg.Split(' ', 2);
                Device.Type(typed[0], typed.Length > 1 ? typed[1] : "");
                break;
            case "slide":
                int space = arg.LastIndexOf(' ');
                Device.Slide(arg.Substring(0, space), float.Parse(arg.Substring(space + 1), CultureInfo.InvariantCulture));
                break;
            case "key": Device.Key(arg); break;
            case "wait": EngineHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
            case "screen": Console.WriteLine(Device.Screen()); return true;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); return true;
        }
        EngineHost.Frame();
        return true;
    }
}
