using System;

/// <summary>
/// Starts the game at its main menu (or the scene named by the first argument), then runs one
/// command per line of standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Boot(null, args.Length > 0 ? args[0] : "MainMenu");
        Console.Write(Host.Show());
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0)
            {
                Console.WriteLine("> " + line.Trim());
            }
            string output;
            try
            {
                output = Host.Execute(line);
            }
            catch (Exception e)
            {
                output = "error: " + e;
            }
            if (output.Length > 0)
            {
                Console.WriteLine(output.TrimEnd('\n'));
            }
        }
    }
}
