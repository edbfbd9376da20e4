using System;
using System.Text.RegularExpressions;

namespace BaseLibrary.CommandLineInterface
{
	public class CommandLineParser
	{
		private CommandLineParser()
		{}

		/// <summary>
		/// A null array gives an empty collection. Blank entries and a lone "=" are skipped, so "/a
		/// = b" parses like "/a b".
		/// </summary>
		public static CommandLineArgumentCollection Parse(string[] args)
		{
			var result = new CommandLineArgumentCollection();

			if (args == null) {
				return result;
			}

			// The "--" alternative must come before "-" so both dashes are stripped.
			var regex = new Regex(@"^(--|-|/)");
			CommandLineArgument cmdLineArgument = null;
			for (var i = 0; i < args.Length; i++) {
				var str = args[i];
				if (string.IsNullOrWhiteSpace(str) || str == "=") {
					continue;
				}

				// A dash-leading value such as "-5" is parsed as a new option, not as a value.
				if (regex.IsMatch(str)) {
					// This has to be a command line argument.
					// So add the previous one (if any) to the result...
					if (cmdLineArgument != null) {
						result.AddArgument(cmdLineArgument);
					}

					// ... and create a new one.
					string name = null;
					string value = null;

					var indexOfEquals = str.IndexOf("=");
					if (indexOfEquals == -1) {
						name = regex.Replace(str, "").Trim();
					} else {
						name = regex.Replace(str.Substring(0, indexOfEquals), "").Trim();
						// Everything after the first "=" is the value, so "/a=b=c" gives name "a"
						// and value "b=c".
						value = str.Substring(indexOfEquals + 1).Trim();
					}

					cmdLineArgument = new CommandLineArgument {
						Name = name,
						Value = value,
						ArgumentType = CommandLineArgumentType.Option,
					};
				} else {
					// Where to put this value, it might be an argument value or a symbol?
					if (cmdLineArgument != null) {
						// We have just parsed a command line argument ('/foo', '-foo' or '--foo') and could be the 'bar' of '/foo bar'.
						cmdLineArgument.Value = str.Trim();

						// Add the command line argument to the list.
						result.AddArgument(cmdLineArgument);

						cmdLineArgument = null;
					} else {
						// We do not appear to be parsing a command line argument.
						// So this has to be a symbol (i.e. 'foo'. Note that an option is denoted by a prefix char: '/', '-' or '--').
						result.AddArgument(new CommandLineArgument {
							Name = str.Trim(),
							Value = null,
							ArgumentType = CommandLineArgumentType.Symbol,
						});
					}
				}
			}

			// Don't forget the last cmd line arg.
			if (cmdLineArgument != null) {
				result.AddArgument(cmdLineArgument);
			}

			return result;
		}
	}
}
