/*
 * Launches an installed program by name. It checks the installation, builds an argument string
 * with CommandLineBuilder (default "/" prefix) and starts the program's executable with it.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace BaseLibrary.CommandLineInterface
{
	public static class CyvizaProgramStarter
	{
		public static Process Start(string programName)
		{
			return Start(programName, null, null);
		}

		public static Process Start(string programName, string projectPath)
		{
			return Start(programName, projectPath, null);
		}

		public static Process Start(string programName, string projectPath, string callerName, params string[] options)
		{
			var programInfo = new Misc.CyvizaProgramInfo(programName);
			if (!programInfo.IsInstalled()) {
				throw new Exception(string.Format("Programm '{0}' ist auf diesem PC nicht installiert", programName));
			}

			var cmdLineBuilder = new CommandLineBuilder();
			// The project path is added only if the file exists; otherwise it is dropped without
			// error.
			if (!string.IsNullOrWhiteSpace(projectPath) && File.Exists(projectPath)) {
				cmdLineBuilder.AddProjectPath(projectPath);
			}
			if (!string.IsNullOrWhiteSpace(callerName)) {
				cmdLineBuilder.AddOption("Caller", callerName);
			}

			if (options != null) {
				foreach (var o in options) {
					// Splits at the first '='. "Mode = edit" becomes option Mode with value edit,
					// rendered as /Mode=edit, while "Verbose" becomes /Verbose. Names containing
					// blanks, '/' or '-' make AddOption throw.
					var indexOfEquals = o.IndexOf('=');
					if (indexOfEquals == -1) {
						cmdLineBuilder.AddOption(o);
					} else {
						var optionName = o.Substring(0, indexOfEquals).Trim();
						var optionValue = o.Substring(indexOfEquals + 1).Trim();
						cmdLineBuilder.AddOption(optionName, optionValue);
					}
				}
			}

			var startInfo = new ProcessStartInfo {
				FileName = programInfo.GetExecutablePath(),
				Arguments = cmdLineBuilder.GetCommandLineArgs()
			};
			return Process.Start(startInfo);
		}
	}
}
