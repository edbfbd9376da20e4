/*
 * Derives version facts about a CAD installation from the name of the folder holding its
 * executable and, for newer versions, from the current user's registry. The folder name drives
 * GetAutoCADVersion, which then selects the release number and how the product id is obtained.
 */
using System;

namespace BaseLibrary.Configuration.CAD
{
	public class AutoCADVersionInfo
	{
		private readonly string acadExePath;

		public AutoCADVersionInfo(string acadExePath)
		{
			this.acadExePath = acadExePath;
		}

		public AutoCADVersion GetAutoCADVersion()
		{
			var installationDirName = GetInstallationDirName();
			foreach (var entry in AutoCADVersionDictionaries.VersionDict) {
				// An executable at C:\Apps\Cad 2018\acad.exe gives the folder name "Cad 2018",
				// which contains "2018" and so maps to ACAD_2018; a name without a listed year
				// gives Unknown.
				if (installationDirName.Contains(entry.Key)) {
					return entry.Value;
				}
			}
			return AutoCADVersion.Unknown;
		}

		public string GetReleaseNumber()
		{
			var version = GetAutoCADVersion();
			if (AutoCADVersionDictionaries.ReleaseNumberDict.ContainsKey(version)) {
				return AutoCADVersionDictionaries.ReleaseNumberDict[version];
			}
			// Unknown has no entry in the table, so it ends up here.
			throw new ArgumentOutOfRangeException("Could not determine the AutoCAD release number");
		}

		public string GetProductId()
		{
			var version = GetAutoCADVersion();

			// Relies on the enum's declared order to separate versions whose id is built from the
			// tables from those whose id is read from the registry.
			if (version <= AutoCADVersion.ACAD_2016) {
				string signature = null;
				var installationDirName = GetInstallationDirName();

				foreach (var entry in AutoCADVersionDictionaries.ProductIdDict) {
					if (installationDirName.Contains(entry.Key)) {
						signature = entry.Value;
						break;
					}
				}

				if (signature == null) {
					throw new Exception("Could not determine the AutoCAD product id");
				}
				return string.Format("{0}{1}", GetProductIdPrefix(version), signature);
			} else {
				try {
					var registryKeyPath = string.Format(@"Software\Autodesk\AutoCAD\R{0}", GetReleaseNumber());
					using (var releaseKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryKeyPath, false)) {
						var curVer = (string)releaseKey.GetValue("CurVer");

						// Example: "ACAD-3001:407"
						var dashIndex = curVer.IndexOf("-");
						var colonIndex = curVer.IndexOf(":");

						// For "ACAD-3001:407" the dash is at 4 and the colon at 9, so Substring(5,
						// 4) returns "3001".
						return curVer.Substring(dashIndex + 1, colonIndex - dashIndex - 1);
					}
				} catch (Exception ex) {
					// Any failure, including a missing key or CurVer value, is rethrown with the
					// same message as the table path and the cause attached as inner exception.
					throw new Exception("Could not determine the AutoCAD product id", ex);
				}
			}
		}

		public string GetLanguageId()
		{
			return "407";
		}

		private string GetProductIdPrefix(AutoCADVersion version)
		{
			if (AutoCADVersionDictionaries.ProductIdPrefixDict.ContainsKey(version)) {
				return AutoCADVersionDictionaries.ProductIdPrefixDict[version];
			}
			throw new ArgumentOutOfRangeException("Could not determine the AutoCAD product id prefix");
		}

		private string GetInstallationDirName()
		{
			var pathParts = System.IO.Path.GetDirectoryName(acadExePath).Split(System.IO.Path.DirectorySeparatorChar);
			// Only the last folder segment is kept, so years or names elsewhere in the path are
			// ignored.
			return pathParts[pathParts.Length - 1];
		}
	}
}
