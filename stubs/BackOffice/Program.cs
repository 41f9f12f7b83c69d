// Stand-in for the customer's back-office server: the command that runs it until Ctrl+C.
using System;

namespace BackOffice
{
    /// <summary>
    /// Runs the back office: "--urls http://127.0.0.1:5080" (loopback only; the first URL is
    /// used) and "--data folder" (default: the data copied beside the program), then prints the
    /// QR text of each flavour.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server and serves until Ctrl+C or SIGTERM.
        /// </summary>
        public static int Main(string[] args)
        {
            var url = Argument(args, "--urls") ?? "http://127.0.0.1:5080";
            var dataFolder = Argument(args, "--data") ?? BackOfficeServer.DefaultDataFolder;
            using var server = BackOfficeServer.Start(url.Split(';')[0], dataFolder);
            Console.WriteLine("Back office (stand-in) listening on " + server.Url);
            foreach (var name in BackOfficeServer.QrCodeNames)
                Console.WriteLine("QR " + name + ": " + server.QrText(name));

            server.WaitForShutdown();
            return 0;
        }

        /// <summary>
        /// The value of "--name value" or "--name=value", or null.
        /// </summary>
        private static string Argument(string[] args, string name)
        {
            for (var i = 0; i < args.Length; i++)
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
