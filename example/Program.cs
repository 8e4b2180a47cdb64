// Starts the game with the save file in the working folder, then plays it from the commands typed
// on standard input, one a line.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Application.persistentDataPath = Environment.CurrentDirectory;
        Host host = new Host();
        Console.Write(host.Run("show"));
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(host.Run(line));
    }
}
