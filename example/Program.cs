using System;

namespace Example
{
    /// <summary>
    /// The start: boots the game (Host.Start) and runs the commands read from stdin, one a line,
    /// until "quit" or the end of input. The program's answers go to stdout; the game's log and the
    /// service stand-ins write to stderr.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Host.Start();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.Write(Host.Run(line));
                if (line.Trim() == "quit") return;
            }
            Host.Run("quit");
        }
    }
}
