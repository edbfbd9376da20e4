// STAND-IN for the file-transfer manager of the base components (Dateitransfer-Manager\FTMClient.exe),
// which uploads a file to the support's server. These machines have neither the program nor the
// server, so this stand-in does the transfer's work locally: called with
// /upload="file" /caller="..." /source="..." it copies the file into the folder "Ausgang" beside
// itself and writes caller and source into "<file name>.txt" there. Without /upload it starts and
// ends.
using System;
using System.IO;

namespace FTMClient
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string upload = null;
            string caller = "";
            string source = "";
            foreach (string arg in args)
            {
                int equals = arg.IndexOf('=');
                string value = equals < 0 ? "" : arg.Substring(equals + 1);
                switch ((equals < 0 ? arg : arg.Substring(0, equals)).ToLowerInvariant())
                {
                    case "/upload": upload = value; break;
                    case "/caller": caller = value; break;
                    case "/source": source = value; break;
                }
            }

            if (upload == null)
            {
                return 0;
            }
            if (!File.Exists(upload))
            {
                Console.Error.WriteLine("Datei nicht gefunden: " + upload);
                return 1;
            }

            string outbox = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ausgang");
            Directory.CreateDirectory(outbox);
            string target = Path.Combine(outbox, Path.GetFileName(upload));
            File.Copy(upload, target, true);
            File.WriteAllLines(target + ".txt", new[] { "Caller: " + caller, "Source: " + source });
            return 0;
        }
    }
}
