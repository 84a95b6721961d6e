// The host: plays Unity's part for the game outside Unity. It loads a scene ("game" or "qatool"), then runs
// the commands read from standard input, one a line, until "quit" or the end of the input.
using System;
using UnityEngine;

namespace Host
{
    static class Program
    {
        static int Main(string[] args)
        {
            var mode = args.Length > 0 ? args[0] : "game";
            if (mode != "game" && mode != "qatool")
            {
                Console.WriteLine("usage: host game|qatool  (commands on standard input)");
                return 2;
            }
            Engine.BeginLoad();
            if (mode == "game")
                Scene.LoadGame();
            else
                Scene.LoadQATool();
            Engine.EndLoad();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                if (line == "quit")
                    break;
                try
                {
                    Commands.Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            Engine.Quit();
            return 0;
        }
    }
}
