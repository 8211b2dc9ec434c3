using System;
using System.IO;

namespace Example
{
    /// <summary>
    /// The start: the game's stand-in with the plugin loaded, driven by commands on standard input,
    /// one a line (`help` lists them). It ends on `quit` or at the end of input.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            using var host = new Host(Console.Out, Path.Combine(AppContext.BaseDirectory, "BepInEx", "config"));
            Console.WriteLine("Type `help` for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null && host.Run(line))
            {
            }
        }
    }
}
