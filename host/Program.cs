/*
 * Command-line entry: reads --devices and --data, builds one Driver, and feeds it standard input
 * one line at a time.
 */
using System;

namespace Host
{
    public static class Program
    {
        /// <summary>dotnet run --project host -- [--devices N] [--data DIR]; then commands on standard input.</summary>
        public static void Main(string[] args)
        {
            int devices = 2;
            string data = "data";
            // Flags are read in pairs; an unknown flag skips its value, and a last unpaired
            // argument is ignored.
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--devices")
                {
                    devices = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    data = args[i + 1];
                }
            }
            Driver driver = new Driver(devices, data);
            string line;
            // Output is written after each line, and reading stops once a quit has been run.
            while (!driver.Quit && (line = Console.ReadLine()) != null)
            {
                Console.Write(driver.Run(line));
            }
        }
    }
}
