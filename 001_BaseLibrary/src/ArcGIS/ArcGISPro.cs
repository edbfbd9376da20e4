/*
 * Locates a GIS application installation through the 64-bit registry view and launches it.
 * GetInstallDir feeds GetArcGISProPath, and that path feeds IsInstalled and every Start overload,
 * so a missing registry entry shows up there as a null path. Each registry lookup checks the
 * machine hive before the current user hive.
 */
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace BaseLibrary.ArcGIS
{
	public class ArcGISPro
	{
		public string GetInstallDir()
		{
			// Try to find installation path in HKLM/Software hive:
			using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
				using (var arcGISProKey = localMachine.OpenSubKey(@"Software\ESRI\ArcGISPro")) {
					// The first hive whose key exists decides the result; if that key has no
					// InstallDir value, the cast yields null and the user hive is not consulted.
					if (arcGISProKey != null) {
						return (string)arcGISProKey.GetValue("InstallDir");
					}
				}
			}

			// Try HKCU/Software:
			using (var currUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64)) {
				using (var arcGISProKey = currUser.OpenSubKey(@"Software\ESRI\ArcGISPro")) {
					if (arcGISProKey != null) {
						return (string)arcGISProKey.GetValue("InstallDir");
					}
				}
			}

			return null;
		}

		public string GetArcGISProPath()
		{
			var installDir = GetInstallDir();
			// A null or blank directory gives null instead of a combined path, so callers get null
			// rather than a bare relative "bin" path.
			if (string.IsNullOrWhiteSpace(installDir)) {
				return null;
			}
			return Path.Combine(installDir, "bin", "ArcGISPro.exe");
		}

		public ArcGISProVersion GetVersion()
		{
			// Try to find the installation path in HKLM/Software hive:
			using (var localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)) {
				using (var arcGISProKey = localMachine.OpenSubKey(@"Software\ESRI\ArcGISPro")) {
					if (arcGISProKey != null) {
						return new ArcGISProVersion((string)(arcGISProKey.GetValue("Version")));
					}
				}
			}

			// Try HKCU/Software:
			using (var currUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64)) {
				using (var arcGISProKey = currUser.OpenSubKey(@"Software\ESRI\ArcGISPro")) {
					if (arcGISProKey != null) {
						return new ArcGISProVersion((string)(arcGISProKey.GetValue("Version")));
					}
				}
			}

			return null;
		}

		public bool IsInstalled()
		{
			// File.Exists returns false for a null path, so a missing registry entry reads as not
			// installed.
			return File.Exists(GetArcGISProPath());
		}

		public Process Start()
		{
			return Process.Start(GetArcGISProPath());
		}

		public Process Start(ArcGISProConfiguration proConfig)
		{
			// Passes only the configuration's file name without extension, quoted; a configuration
			// at C:\cfg\Team.proConfigX gives /config:"Team".
			return Process.Start(GetArcGISProPath(), string.Format("/config:\"{0}\"", proConfig.GetConfigurationName()));
		}

		public Process Start(string arcGisProjectPath)
		{
			// A project path that does not exist is dropped without error, and the application
			// starts with no argument.
			if (File.Exists(arcGisProjectPath)) {
				return Process.Start(GetArcGISProPath(), string.Format("\"{0}\"", arcGisProjectPath));
			}
			return Process.Start(GetArcGISProPath());
		}

		private void RunPythonScript(string scriptPath, string arguments)
		{
			var startInfo = new ProcessStartInfo();
			startInfo.UseShellExecute = true;
			// Let the proper python path be determined by the batch file propy.bat:
			startInfo.FileName = @"C:\Program Files\ArcGIS\Pro\bin\Python\Scripts\propy.bat";
			startInfo.Arguments = string.Format("{0} {1}", scriptPath, arguments);

			var process = new Process();
			process.StartInfo = startInfo;
			process.Start();
			process.WaitForExit();
		}

		public string GetDefaultAddInDirectory()
		{
			// Resolves under the user's Personal (Documents) folder. ArcGISProConfiguration and
			// ArcGISProAddIn build their target directories from this path.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ArcGIS", "AddIns", "ArcGISPro");
		}

		public string[] GetUserDefinedAddInDirectories()
		{
			// The folder paths are stored as value names of this key, so the names themselves are
			// returned; a missing key yields an empty array.
			using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\ESRI\ArcGISPro\Settings\Add-In Folders")) {
				if (key != null) {
					return key.GetValueNames();
				}
			}
			return new string[0];
		}
	}
}
