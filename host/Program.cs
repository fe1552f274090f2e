// Starts the game as Unity would: the save folder, the scene, then one command a line from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// A fresh engine, the save folder set, the scene built and its first frame run.
        /// </summary>
        public static Commands Start(string saveFolder)
        {
            EngineLoop.Reset();
            Application.persistentDataPath = Path.GetFullPath(saveFolder);
            Directory.CreateDirectory(Application.persistentDataPath);
            return new Commands(SceneBuilder.Build());
        }

        // Save folder: --save DIR, else GAME_SAVE_DIR, else ./save. The end of input quits.
        public static int Main(string[] args)
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
            int at = Array.IndexOf(args, "--save");
            if (at >= 0 && at + 1 < args.Length)
            {
                folder = args[at + 1];
            }
            Commands commands = Start(string.IsNullOrEmpty(folder) ? "save" : folder);
            Console.WriteLine("Save folder: " + Application.persistentDataPath);
            string line;
            while (!commands.Quit && (line = Console.ReadLine()) != null)
            {
                string command = line.Trim();
                if (command.Length > 0 && !command.StartsWith("#"))
                {
                    Console.WriteLine("> " + command);
                    Console.Write(commands.Run(command));
                }
            }
            if (!commands.Quit)
            {
                Console.WriteLine("> quit");
                Console.Write(commands.Run("quit"));
            }
            return 0;
        }
    }
}
