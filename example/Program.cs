using System;

/// <summary>
/// Starts the game at its main menu, then runs one command per line of standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Boot();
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
