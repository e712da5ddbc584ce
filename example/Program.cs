using System;

public static class Program
{
    /// <summary>
    /// Starts the game at its Splash scene, then reads one command a line until quit or the end of
    /// input.
    /// </summary>
    public static void Main(string[] args)
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!Host.Execute(line))
            {
                return;
            }
        }

        Host.Execute("quit");
    }
}
