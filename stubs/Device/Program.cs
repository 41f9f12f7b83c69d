// Stand-in for the Android device, as a console program: launches the app, prints its screen, then reads the user's
// touches from standard input, one command a line, and prints the screen after each.
using System;
using System.Globalization;

namespace Device
{
    /// <summary>
    /// Runs the device: "--data folder" (else CYVERO_DATA, else ./data) holds the app's data; "--timeout seconds"
    /// is the longest wait for the app to become idle after a command; "--package name" installs the app under
    /// another edition's package (else the manifest's).
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Launches the app and runs the commands of standard input until its end or "quit".
        /// </summary>
        public static int Main(string[] args)
        {
            using DeviceHost device = new DeviceHost { PackageName = Argument(args, "--package") };
            string timeout = Argument(args, "--timeout");
            if (timeout != null)
                device.IdleTimeout = TimeSpan.FromSeconds(double.Parse(timeout, CultureInfo.InvariantCulture));
            Console.Write(device.Start(Argument(args, "--data")));
            Console.WriteLine(Touches.Help + " | " + SystemEvents.Help + " | quit");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit" || line.Trim() == "exit")
                    break;
                Console.WriteLine("> " + line);
                Console.Write(device.Execute(line));
            }
            return 0;
        }

        /// <summary>
        /// The value of "--name value" or "--name=value", or null.
        /// </summary>
        private static string Argument(string[] args, string name)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == name && i + 1 < args.Length)
                    return args[i + 1];
                if (args[i].StartsWith(name + "=", StringComparison.Ordinal))
                    return args[i].Substring(name.Length + 1);
            }
            return null;
        }
    }
}
