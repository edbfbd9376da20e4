using System;

namespace BaseLibrary.IO {

    /// <summary>
    /// One line of an access track file: machine, user, process id and process name, separated
    /// by '|'. FromString reads back what ToString writes.
    /// </summary>
    internal class ConcurrentFileAccessTrackerEntry {

        private const char Separator = '|';

        public string MachineName { get; }
        public string UserName { get; }
        public int ProcessId { get; }
        public string ProcessName { get; }

        public ConcurrentFileAccessTrackerEntry(string machineName, string userName, int processId, string processName) {
            MachineName = machineName;
            UserName = userName;
            ProcessId = processId;
            ProcessName = processName;
        }

        public static ConcurrentFileAccessTrackerEntry FromString(string entry) {
            // The process name comes last, so a '|' inside it stays part of the name.
            string[] parts = entry.Split(new[] { Separator }, 4);
            if (parts.Length != 4) {
                throw new FormatException($"Invalid access track entry: {entry}");
            }
            return new ConcurrentFileAccessTrackerEntry(parts[0], parts[1], int.Parse(parts[2]), parts[3]);
        }

        public override string ToString() {
            return string.Join(Separator.ToString(), MachineName, UserName, ProcessId, ProcessName);
        }
    }
}
