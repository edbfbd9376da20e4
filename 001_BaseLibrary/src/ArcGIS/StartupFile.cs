/*
 * Base for writing a small text startup file. Subclasses supply the target path and may extend
 * Create, which here writes a single ProjectDatabase line.
 */
using System;
using System.IO;
using System.Text;

namespace BaseLibrary.ArcGIS
{
	public abstract class StartupFile
	{
		protected void Delete(string startupFileTargetPath)
		{
			File.Delete(startupFileTargetPath);
		}

		protected virtual void Create(StartupFileValues startupFileValues, string startupFileTargetPath)
		{
			var content = new StringBuilder();
			content.AppendLine(string.Format("ProjectDatabase:{0}", startupFileValues.ProjectDatabase));

			// WriteAllText replaces any existing file at the target path.
			File.WriteAllText(startupFileTargetPath, content.ToString());
		}

		protected string GetDefaultStartupFileDirectory()
		{
			return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		}

		protected abstract string GetStartupFileTargetPath();
	}
}
