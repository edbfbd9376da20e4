using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BaseLibrary.Misc;

namespace BaseLibrary.Support
{
    /// <summary>
    /// Klasse zum Starten und Benutzen des TeamViewers.
    /// </summary>
    public class TeamViewerClient : IRemoteSupportTool
    {
        /// <summary>
        /// Überprüft, ob die Fernwartungssoftware auf diesem Gerät installiert ist.
        /// </summary>
        public bool IsSupportToolInstalled()
        {
            // Any exception while building or checking the path counts as not installed.
            try
            {
                return File.Exists(GetTeamViewerExePath());
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Startet die Fernwartungssoftware. Wird diese nicht gefunden, wird eine Ausnahme geworfen.
        /// </summary>
        public void StartSupportTool()
        {
            // Throws with a localized message when the remote-maintenance executable is missing
            // from the base component folder.
            string teamviewer = GetTeamViewerExePath();

            if (!File.Exists(teamviewer))
            {
                throw new Exception(SupportResource.COULD_NOT_FIND_TEAMVIEWER_EXE);
            }

            Process.Start(teamviewer);
        }

        private string GetTeamViewerExePath()
        {
            return Path.Combine(Paths.BaseComponentPath, "Cyviza_Fernwartung.exe");
        }
    }
}
