namespace BaseLibrary.Hardlock
{
    /// <summary>
    /// Licence data as a set of fields: customer, licence count, module and dongle numbers, dates
    /// and program number. SpezialNr can carry the plugin bits of
    /// GrapsLicensedPluginsSpezialNummern.
    /// </summary>
    public struct DllDaten
    {
        /// <summary>Die Adresse des Kunden.</summary>
        public string KundenAdresse;

        /// <summary>Die Bezeichnung für die Lizenz.</summary>
        public string LizenzBezeichnung;

        /// <summary>Die Kundennummer.</summary>
        public int KundenNr;

        /// <summary>Die Anzahl von Lizenzen.</summary>
        public int AnzahlLizenzen;

        /// <summary>Die Modul Adresse.</summary>
        public int Moduladresse;

        /// <summary>Die Hardock Nummer.</summary>
        public int HardlockNr;

        /// <summary>Die Spezial Nummer.</summary>
        public int SpezialNr;

        /// <summary>Das Datum der dll-Erstellung.</summary>
        public int DllDatum;

        /// <summary>Das Progammdatum.</summary>
        public int ProgDatum;

        /// <summary>Die Programnummer || Auftragsnummer || sonstige Nummer.</summary>
        public int ProgrammNr;

        /// <summary>
        /// Locale identifier of the licence data.
        /// </summary>
        public int LCID;
    }
}
