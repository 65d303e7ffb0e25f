using System;

/// <summary>
/// The start: builds the scenes as the editor would, then reads one command a line and runs the frames
/// it needs, printing what it shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        UnityEngine.Debug.quiet = Environment.GetEnvironmentVariable("GAME_LOG") != "1";
        Host host = new Host();
        Console.WriteLine("Ready. Commands: frames N, wait, key K, click PATH, enter PATH, exit PATH, drag PATH PATH, type PATH TEXT, hex X Z left|right|hold, resize W H, screen, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = host.Execute(line);
            if (output == null)
            {
                break;
            }
            Console.Write(output);
        }
    }
}
