using System;
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.CommandLineInterface
{
	public class CommandLineBuilder
	{
		private readonly List<CommandLineArgument> cmdLineArgs;
		// '/' is the Windows way
		// '-' and '--' is the Linux way, so you can choose whatever you want
		private readonly string optionPrefix;

		/// <summary>
		/// Defaults to Windows-style "/" prefixes.
		/// </summary>
		public CommandLineBuilder(): this("/")
		{}

		public CommandLineBuilder(string optionPrefix)
		{
			cmdLineArgs = new List<CommandLineArgument>();
			this.optionPrefix = optionPrefix;
			// "--" must be listed in the pattern as a whole so the anchors allow it. Anything
			// else, e.g. "+", throws.
			if (!System.Text.RegularExpressions.Regex.IsMatch(this.optionPrefix, @"^(-|--|/)$")) {
				throw new ArgumentException("Only -, -- and / are allowed as option prefixes");
			}
		}

		public void AddProjectPath(string projectPath)
		{
			AddSymbol(projectPath);
		}

		public void AddSymbol(string symbol)
		{
			if (string.IsNullOrWhiteSpace(symbol)) {
				throw new ArgumentException("A symbol may not be null or empty", "symbol");
			}
			// Quotes only strings containing a space that are not already wrapped in quotes. Other
			// characters are passed through unquoted.
			if (DoesStringNeedQuotes(symbol) && !IsStringQuoted(symbol)) {
				symbol = QuoteString(symbol);
			}
			cmdLineArgs.Add(new CommandLineArgument {
				Name = symbol,
				Value = null,
				ArgumentType = CommandLineArgumentType.Symbol,
			});
		}

		public void AddOption(string name)
		{
			AddOption(name, null);
		}

		public void AddOption(string name, string value)
		{
			if (string.IsNullOrWhiteSpace(name)) {
				throw new ArgumentException("An option name may not be null or empty");
			}
			if (DoesStringNeedQuotes(name)) {
				throw new ArgumentException(string.Format("An option name may not contain blanks: '{0}'", name));
			}
			// Names may not hold prefix characters, since the parser would strip or split them.
			if (name.IndexOf('/') != -1 || name.IndexOf('-') != -1) {
				throw new ArgumentException(string.Format("An option name may not contain / or -: '{0}'", name));
			}
			// A null or blank value is kept, and GetCommandLineArgs then writes the option as a
			// bare flag.
			if (DoesStringNeedQuotes(value) && !IsStringQuoted(value)) {
				value = QuoteString(value);
			}
			cmdLineArgs.Add(new CommandLineArgument {
				Name = name,
				Value = value,
				ArgumentType = CommandLineArgumentType.Option,
			});
		}

		/// <summary>
		/// Collect all previously added arguments and return them concatenated in a single string. No whitespaces are added at the beginning or end.
		/// </summary>
		/// <returns>A string comprised of all previously added command line arguments. (No whitespaces are added at the beginning or end).</returns>
		public string GetCommandLineArgs()
		{
			return string.Join(" ", cmdLineArgs.Select(StringFromArgument));
		}

		private bool DoesStringNeedQuotes(string str)
		{
			return !string.IsNullOrWhiteSpace(str) && str.IndexOf(' ') != -1;
		}

		private bool IsStringQuoted(string str)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(str, "^\".+\"$");
		}

		private string QuoteString(string str)
		{
			return string.Format("\"{0}\"", str);
		}

		private string StringFromArgument(CommandLineArgument arg)
		{
			switch (arg.ArgumentType) {
			case CommandLineArgumentType.Option:
				if (string.IsNullOrWhiteSpace(arg.Value)) {
					return string.Format("{0}{1}", optionPrefix, arg.Name);
				} else {
					return string.Format("{0}{1}={2}", optionPrefix, arg.Name, arg.Value);
				}
			case CommandLineArgumentType.Symbol:
				return arg.Name;
			default:
				return "";
			}
		}
	}
}
