// The host program: Example [--data DIR] [--link DEEPLINK]; reads commands from standard input.
using System;
using System.IO;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = Path.Combine(Path.GetTempPath(), "valrolin-example"), link = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                if (args[i] == "--link") link = args[i + 1];
            }
            var log = new StringWriter();
            EngineHost.LogWriter = log;
            var host = new Host(data, link);
            host.Run(3);
            Console.Write(host.Screen());
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() == "") continue;
                if (line.Trim() == "log") { Console.Write(log.ToString()); continue; }
                string error = host.Do(line);
                Console.Write(error != "" ? error + "\n" : host.Screen());
                foreach (var e in EngineHost.Exceptions) Console.WriteLine("exception: " + e.Message);
                EngineHost.Exceptions.Clear();
            }
        }
    }
}
