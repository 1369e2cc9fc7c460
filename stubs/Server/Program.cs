Console.WriteLine("server stand-in: not yet");
