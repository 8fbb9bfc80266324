using UnityEngine;

/// <summary>
/// The start: the shop server's address (ending in '/') is the argument; the scene is built and the
/// player runs it, with commands on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Scene.Build(args.Length > 0 ? args[0] : null);
        Player.Run();
    }
}
