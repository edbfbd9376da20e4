/*
 * Ordered list of arguments with case-insensitive lookup by name. Lookups return the first match
 * in insertion order, so a repeated option resolves to its earliest occurrence.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace BaseLibrary.CommandLineInterface
{
	public class CommandLineArgumentCollection
	{
		private readonly List<CommandLineArgument> cmdLineArgs;

		public int Count
		{
			get { return cmdLineArgs.Count; }
		}

		internal CommandLineArgumentCollection()
		{
			cmdLineArgs = new List<CommandLineArgument>();
		}

		internal void AddArgument(CommandLineArgument arg)
		{
			cmdLineArgs.Add(arg);
		}

		public bool HasArgument(string name)
		{
			return GetArgument(name) != null;
		}

		public CommandLineArgument GetArgument(string name)
		{
			// A blank name returns null instead of matching an argument whose name is empty.
			if (string.IsNullOrWhiteSpace(name)) {
				return null;
			}
			return GetCommandLineArgument(arg => name.Equals(arg.Name, StringComparison.CurrentCultureIgnoreCase));
		}

		public string GetProjectPath()
		{
			var projectPathArg = GetArgument("ProjectPath");
			if (projectPathArg != null) {
				return projectPathArg.Value;
			}
			// Falls back to the first argument whose name ends in .rdb, .rdbs, .fdb or .fdbs in
			// any case. A symbol C:\data\site.FDB matches, and its Name is returned because
			// symbols keep their text there; with neither form present, the result is null.
			var dbExtRegex = new System.Text.RegularExpressions.Regex(@"\.(rdbs?|fdbs?)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			projectPathArg = GetCommandLineArgument(arg => dbExtRegex.IsMatch(arg.Name));
			if (projectPathArg == null) {
				return null;
			}
			return projectPathArg.Name;
		}

		public ReadOnlyCollection<CommandLineArgument> GetArguments()
		{
			return cmdLineArgs.AsReadOnly();
		}

		private CommandLineArgument GetCommandLineArgument(Predicate<CommandLineArgument> p)
		{
			foreach (var arg in cmdLineArgs) {
				if (p(arg)) {
					return arg;
				}
			}
			return null;
		}
	}
}
