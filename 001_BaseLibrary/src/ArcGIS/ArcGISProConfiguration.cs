/*
 * Wraps a configuration file by its source path and installs it by copying it into a
 * Configurations folder under the default add-in directory. IsRegistered, Register and Unregister
 * all resolve the same target path, and GetConfigurationName supplies the name that
 * ArcGISPro.Start passes on its command line.
 */
using System;
using System.IO;

namespace BaseLibrary.ArcGIS
{
	public class ArcGISProConfiguration
	{
		private readonly string configSourcePath;

		public ArcGISProConfiguration(string configurationPath)
		{
			// The extension check ignores case, so a .PROCONFIGX file is accepted too.
			if (!Path.GetExtension(configurationPath).Equals(".proConfigX", StringComparison.CurrentCultureIgnoreCase)) {
				throw new ArgumentException("The given path does not seem to be a ArcGIS Pro Configuration (file extension is not .proConfigX)", "configurationPath");
			}
			configSourcePath = configurationPath;
		}

		public bool IsRegistered()
		{
			return File.Exists(GetConfigurationTargetPath());
		}

		public void Register(bool overwrite)
		{
			// CreateDirectory does nothing if the folder already exists; File.Copy then throws if
			// the target exists and overwrite is false.
			Directory.CreateDirectory(GetConfigurationTargetDirectory());
			File.Copy(configSourcePath, GetConfigurationTargetPath(), overwrite);
		}

		public void Unregister()
		{
			File.Delete(GetConfigurationTargetPath());
		}

		public string GetConfigurationName()
		{
			return Path.GetFileNameWithoutExtension(configSourcePath);
		}

		private string GetConfigurationTargetPath()
		{
			return Path.Combine(GetConfigurationTargetDirectory(), Path.GetFileName(configSourcePath));
		}

		private string GetConfigurationTargetDirectory()
		{
			return Path.Combine(new ArcGISPro().GetDefaultAddInDirectory(), "Configurations");
		}
	}
}
