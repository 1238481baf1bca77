using System;

/// <summary>
/// Starts the game: arguments Name=value set the terrain's Seed, Width and Length; each line of
/// standard input is one step, answered with a status line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var scene = new GameScene(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Console.WriteLine(scene.Step(line));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine("? " + e.Message);
            }
        }
    }
}
