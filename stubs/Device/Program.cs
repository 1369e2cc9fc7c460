// Stand-in for the phone, on the console: `Device <app> [--setting key=value]...`, then one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Phone
{
    static class Program
    {
        const string Help = "commands: tap TEXT | tap LABEL > TEXT | type FIELD TEXT | back | pull | scan CODE | photo PATH | location LAT LON | show | quit";

        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: Device <crm|abundance> [--setting key=value]...");
                return 1;
            }
            var settings = new List<string>();
            for (var i = 1; i + 1 < args.Length; i += 2)
                if (args[i] == "--setting")
                    settings.Add(args[i + 1]);

            Handset phone;
            try
            {
                phone = Handset.Start(args[0], settings.ToArray());
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            Thread.Sleep(500);
            Console.WriteLine(phone.Show());
            Console.WriteLine();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                var space = line.IndexOf(' ');
                var command = space < 0 ? line : line.Substring(0, space);
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                try
                {
                    switch (command)
                    {
                        case "tap": phone.Tap(rest); break;
                        case "type": var field = First(ref rest); phone.Type(field, rest); break;
                        case "back": phone.Back(); break;
                        case "pull": phone.Pull(); break;
                        case "scan": phone.Scan(rest); break;
                        case "photo": phone.Photo(rest); break;
                        case "location":
                            var lat = First(ref rest);
                            phone.Location(double.Parse(lat, CultureInfo.InvariantCulture), double.Parse(rest, CultureInfo.InvariantCulture));
                            break;
                        case "show": break;
                        case "quit": phone.Quit(); return 0;
                        case "": continue;
                        default: Console.WriteLine(Help); continue;
                    }
                    if (command != "show")
                        Thread.Sleep(500); // lets the app answer before the screen is shown
                    Console.WriteLine(phone.Show());
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + e.Message);
                }
                Console.WriteLine();
            }
            phone.Quit();
            return 0;
        }

        // Takes the first word (or "quoted words") off text.
        static string First(ref string text)
        {
            string word;
            if (text.StartsWith("\""))
            {
                var end = text.IndexOf('"', 1);
                word = end < 0 ? text.Substring(1) : text.Substring(1, end - 1);
                text = end < 0 ? "" : text.Substring(end + 1).Trim();
            }
            else
            {
                var space = text.IndexOf(' ');
                word = space < 0 ? text : text.Substring(0, space);
                text = space < 0 ? "" : text.Substring(space + 1).Trim();
            }
            return word;
        }
    }
}
