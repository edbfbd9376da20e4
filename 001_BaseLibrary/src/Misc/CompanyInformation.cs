namespace BaseLibrary.Misc
{
    /// <summary>
    /// Fixed company details used in UI texts and in path building.
    /// </summary>
    public static class CompanyInformation
    {
        /// <summary>
        /// Name des Unternehmens
        /// </summary>
        public static string CompanyName
        {
            get
            {
                // Used as a folder name in ApplicationDataPath, so changing it moves the settings
                // location.
                return "Cyviza";
            }
        }

        /// <summary>
        /// Copyright-Hinweis
        /// </summary>
        public static string Copyright
        {
            get
            {
                return "Copyright © Cyviza Software GmbH";
            }
        }

        /// <summary>
        /// Telefonnummer des Unternehmens
        /// </summary>
        public static string Phone
        {
            get
            {
                return "+49/(0)000/00000-0";
            }
        }

        /// <summary>
        /// Telefaxnummer des Unternehmens
        /// </summary>
        public static string Fax
        {
            get
            {
                return "+49/(0)000/00000-99";
            }
        }

        /// <summary>
        /// E-Mail-Adresse des Unternehmens
        /// </summary>
        public static string EMail
        {
            get
            {
                return "info@cyviza.example";
            }
        }

        /// <summary>
        /// Webseite des Unternehmens
        /// </summary>
        public static string CompanyWebsite
        {
            get
            {
                return "http://www.cyviza.example";
            }
        }
    }
}
