using System;

namespace Play
{
    /// <summary>
    /// Boots the game's first scene, then runs the commands typed on standard input, one a line,
    /// until quit, the end of input or the game's own Application.Quit, and lets the game's pending saves finish.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Commands commands = new Commands(Console.Out);
            string line;
            while (!commands.Done && (line = Console.ReadLine()) != null)
            {
                commands.Execute(line);
            }
            commands.Flush();
        }
    }
}
