class Program { static int Main() { System.Console.WriteLine("phone stand-in: not yet"); return 1; } }
