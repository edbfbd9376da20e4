namespace BaseLibrary.Hardlock
{
    /// <summary>
    /// Dongle state as 16-bit fields, so every count and number is limited to short range.
    /// </summary>
    public struct HardlockDaten
    {
        /// <summary>Die Kundennummer.</summary>
        public short KundenNr;

        /// <summary>Die Anzahl der Lizenzen.</summary>
        public short AnzahlLizenzen;

        /// <summary>Anzahl der benutzten Lizenzen.</summary>
        public short UsedLizenzen;

        /// <summary>Die Itemnummer.</summary>
        public short ItemNr;

        /// <summary>Die Modulnummer.</summary>
        public short ModulNr;

        /// <summary>
        /// Error number reported with the dongle data.
        /// </summary>
        public short FehlerNr;
    }
}
