/*
 * A rule pairs a condition delegate with a violation action and a message. Check returns true when
 * the rule is inactive, has no condition, or its condition holds. Otherwise it runs the action,
 * shows the message in a message box and returns false.
 */
using System;
using BaseLibrary.Misc;
using System.Windows.Forms;

namespace BaseLibrary.CheckList
{
	public class Rule
	{
		/// <summary>
		/// Every rule instance gets an id assigned. This static variable is the base to compute
		/// the new id
		/// </summary>
		protected static int idCounter = -1;

		public delegate bool Condition();

		/// <summary>
		/// Set once in the constructor. The counter starts at -1 and is pre-incremented, so the
		/// first rule created in the process gets 0 and the next gets 1. ComplexRule instances
		/// share the same sequence.
		/// </summary>
		protected int id;
		protected bool active;
		protected string message;
		protected Condition condition;
		protected Action violatedAction;

		public int Id { get { return id; } }

		public bool Active
		{
			get { return active; }
			set { active = value; }
		}

		public string Message
		{
			get { return message; }
			set {
				// Null or empty input is ignored, so this property cannot clear a message,
				// although the constructor may store null.
				if (!string.IsNullOrEmpty(value)) {
					message = value;
				}
			}
		}

		public Condition Cond
		{
			get { return condition; }
			set { condition = value; }
		}

		public Action Violation
		{
			get { return violatedAction; }
			set { violatedAction = value; }
		}

		public Rule(Condition cond, Action vAction, string msg)
		{
			condition = cond;
			violatedAction = vAction;
			message = msg;

			id = ++idCounter;

			active = true;
		}

		public virtual bool Check()
		{
			if (!active || condition == null) {
				return true;
			}
			if (condition()) {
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
