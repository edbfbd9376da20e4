/*
 * Extends Rule with a solution action that runs whenever the condition holds. On failure it keeps
 * the inherited behaviour of running the violation action and showing the message box.
 */
using System;
using BaseLibrary.Misc;
using System.Windows.Forms;

namespace BaseLibrary.CheckList
{
	public class ComplexRule : Rule
	{
		protected Action solvedAction;

		public Action Solution
		{
			get { return solvedAction; }
			set { solvedAction = value; }
		}

		public ComplexRule(Condition cond, Action vAction, Action sAction, string msg): base(cond, vAction, msg)
		{
			solvedAction = sAction;
		}

		public override bool Check()
		{
			if (!active || condition == null) {
				return true;
			}
			// A true condition runs the solution action on every check, not only when a violated
			// rule becomes satisfied.
			if (condition()) {
				if (solvedAction != null) {
					solvedAction();
				}
				return true;
			}
			if (violatedAction != null) {
				violatedAction();
			}
			if (!string.IsNullOrEmpty(message)) {
				MessageBox.Show(message, ProgramInformation.ProgramInfo, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			return false;
		}
	}
}
