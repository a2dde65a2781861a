// The start: `dotnet run --project example -- [--desktop] [--data DIR] [--seed N]`, then one command
// a line on standard input (see README). End of input quits.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "card-game");
        bool desktop = false;
        int seed = Environment.TickCount;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--desktop") desktop = true;
            else if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }
        GameHost.Start(data, desktop, seed);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length > 0) GameHost.Command(line);
        }
        GameHost.Command("quit");
    }
}
