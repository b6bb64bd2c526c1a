using System;

namespace Host
{
    // The start: builds the scene, starts the game and reads typed commands (README lists them).
    public static class Program
    {
        public static void Main()
        {
            GameHost game = GameHost.Start();
            Console.WriteLine("Game started. Type 'help' for the commands.");
            string line;
            while ((line = Console.ReadLine()) != null && game.Command(line))
            {
            }
            game.Quit();
        }
    }
}
