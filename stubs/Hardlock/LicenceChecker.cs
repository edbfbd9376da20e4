// STAND-IN: the real LicenceChecker talks to a hardware dongle (Hardlock), which these machines do
// not have. This stand-in always refuses: no dongle is ever found, so no licence is ever reported.
// It is compiled into BaseLibrary (see 001_BaseLibrary/BaseLibrary.csproj) and named in README.md.
using System;

namespace BaseLibrary.Hardlock
{
    public class LicenceChecker : IDisposable
    {
        /// <summary>Status returned when no dongle answers; any non-zero status is a refusal.</summary>
        private const int NoDongleStatus = -1;

        private const string NoDongleMessage = "Kein Hardlock gefunden.";

        private readonly string applicationPath;

        public LicenceChecker(string applicationPath)
        {
            this.applicationPath = applicationPath;
        }

        public int getProductLicenceStatus()
        {
            return NoDongleStatus;
        }

        public string getLastErrorMessage()
        {
            return NoDongleMessage;
        }

        public void refreshHLLogin()
        {
            throw new InvalidOperationException(NoDongleMessage);
        }

        /// <summary>Without a dongle there is no licence data: every field stays empty.</summary>
        public DllDaten getDllDaten()
        {
            return new DllDaten();
        }

        public void Dispose()
        {
        }
    }
}
