using System;

namespace BaseLibrary.Hardlock
{
    /// <summary>
    /// Aufzählung der SpezialNr, welche in den Programmen geprüft werden.
    /// </summary>
    [Flags]
    public enum GrapsLicensedPluginsSpezialNummern
    {
        /// <summary>
        /// Each plugin is one bit of SpezialNr; test with a bitwise AND, for example 5 enables
        /// Kanalplot and Schachtdatenblatt.
        /// </summary>
        KanalplotPlugin = 1,
        CrossplotPlugin = 2,
        SchachtdatenblattPlugin = 4,
        LunaPlugin = 8,
        RS138Plugin = 16,
        BeckenAnalysePlugin = 32,
        GrundstueckePlugin = 64
    };
}
