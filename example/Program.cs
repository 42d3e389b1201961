// The start: does what Unity does when it opens the game (builds the main scene, runs the frames)
// and turns typed commands into touches and button presses. Usage: dotnet run --project example [prefs file]
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

string prefs = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
MainScene scene = MainScene.Load(prefs);
Host.Frame();
Console.WriteLine("commands: look, wait S, tap X Y, hold X Y, release, back, play N, retry, menu, buy N, removeads, share, like, moregames, sound, banner");
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    float At(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
    try
    {
        switch (w[0])
        {
            case "look": scene.Look(); break;
            case "wait": Host.Run(At(1)); break;
            case "tap": MainScene.Tap(At(1), At(2)); break;
            case "hold": Input.Press(At(1), At(2)); Host.Frame(); break;
            case "release": Input.Release(); Host.Frame(); break;
            case "back": Input.PressKey(); Host.Frame(); break;
            default: scene.Press(string.Join(" ", w)); break;
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("? " + line);
    }
}
