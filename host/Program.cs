using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. Registers the scenes and prefabs, loads the first
/// scene, runs frames and reads the player's commands from standard input (or a file named on the
/// command line).
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        GameHost.Boot();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line);
            GameHost.Execute(line);
        }
        return 0;
    }
}
