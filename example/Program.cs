using System;

/// <summary>
/// Starts the game scene and reads commands from standard input until quit or the end of input.
/// The first argument, when given, is the account that the wallet holds.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var session = new Session(args.Length > 0 ? args[0] : Session.DefaultAccount);
        string line;
        while ((line = Console.ReadLine()) != null && session.Run(line)) { }
    }
}
