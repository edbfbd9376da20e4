// STAND-IN for the remote-support program of the base components (Cyviza_Fernwartung.exe), which
// opens a remote-maintenance session with the support. These machines have none, so this stand-in
// only starts, says so on its console and ends.
using System;

namespace Fernwartung
{
    internal static class Program
    {
        private static void Main()
        {
            Console.WriteLine("Fernwartung (Stand-in): keine Sitzung möglich.");
        }
    }
}
