/*
 * Holds one command-line token: either an option with a name and an optional value, or a bare
 * symbol whose text is kept in Name.
 */
using System.Diagnostics;

namespace BaseLibrary.CommandLineInterface
{
	[DebuggerDisplay("Name = {Name}, Value = {Value}, ArgumentType = {ArgumentType}")]
	public class CommandLineArgument
	{
		public string Name { get; internal set; }
		public string Value { get; internal set; }
		public CommandLineArgumentType ArgumentType { get; internal set; }

		internal CommandLineArgument()
		{}

		public bool IsValueEqual(string v)
		{
			return IsValueEqual(v, System.StringComparison.CurrentCultureIgnoreCase);
		}

		public bool IsValueEqual(string v, System.StringComparison comparisonType)
		{
			// Two nulls compare equal; a null never equals a string.
			if (Value == null && v == null) {
				return true;
			}
			if (Value == null || v == null) {
				return false;
			}
			return Value.Equals(v, comparisonType);
		}

		public bool IsSymbol()
		{
			// Any type other than Option counts as a symbol.
			return !IsOption();
		}

		public bool IsOption()
		{
			return ArgumentType == CommandLineArgumentType.Option;
		}
	}
}
