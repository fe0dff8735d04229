// The game's start: the engine's part, with the player's actions read one a line from standard
// input and the screen printed after each.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        var player = new Player();
        Console.Write(player.Screenshot());
        string line;
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            player.Do(line);
            Console.Write(player.Screenshot());
        }
    }
}
