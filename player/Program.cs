public static class Program { public static int Main(string[] args) { System.Console.WriteLine("player: not yet"); return 0; } }
