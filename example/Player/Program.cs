// The host: plays Unity's part for the game. It holds the build's scene list, runs the frames and
// takes a player's commands from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        // The data folder is the first argument when one is given, otherwise a "data" folder under
        // the current working directory.
        string dataPath = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "data");
        // Scenes.Register also runs Prefabs.Register, so every scene builder and prefab hook is in
        // place before Boot.
        Scenes.Register();
        EngineHost.Boot(dataPath);

        string line = Console.ReadLine();
        // When standard input is empty from the start, the host runs Wait(5) and prints the screen
        // once, so a run with no commands still gives output.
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
        // The line splits into at most two parts: the command word and the rest, with its inner
        // spaces kept. A blank line gives no parts and is skipped.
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
                // "type Name hello world" calls Type("Name", "hello world"): only the first word
                // is the target.
                string[] typed = arg.Split(' ', 2);
                Device.Type(typed[0], typed.Length > 1 ? typed[1] : "");
                break;
            // Split takes the trailing numbers off arg, so "slide Volume 0.5" leaves arg "Volume"
            // with v = {0.5}.
            case "slide": float[] v = Split(ref arg, 1); Device.Slide(arg, v[0]); break;
            case "drag": float[] d = Split(ref arg, 2); Device.Drag(arg, d[0], d[1]); break;
            case "pinch": float[] f = Split(ref arg, 1); Device.Pinch(arg, f[0]); break;
            case "tilt": float[] a = Split(ref arg, 3); Device.Tilt(new Vector3(a[0], a[1], a[2])); break;
            // The amount after the key name is optional; with no space in arg it is 0.
            case "key": float[] s = arg.Contains(' ') ? Split(ref arg, 1) : new[] { 0f }; Device.Key(arg, s[0]); break;
            // wait, screen and unknown commands return here without a frame; only device commands
            // reach Frame below.
            case "wait": EngineHost.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return true;
            case "screen": Console.WriteLine(Device.Screen() + View.Text()); return true;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); return true;
        }
        EngineHost.Frame();
        return true;
    }

    // The last count words of arg as numbers; arg keeps what is before them.
    private static float[] Split(ref string arg, int count)
    {
        // arg needs at least count words. Numbers parse in the invariant culture. For example, arg
        // "Slider A 3" with count 1 becomes "Slider A" and returns {3}.
        string[] words = arg.Split(' ');
        arg = string.Join(" ", words, 0, words.Length - count);
        return words.Skip(words.Length - count).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
    }
}
