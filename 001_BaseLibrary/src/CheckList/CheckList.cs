/*
 * Holds rules keyed by their id and checks them in ascending id order, which is creation order
 * because ids come from a rising counter.
 */
using System.Collections.Generic;

namespace BaseLibrary.CheckList
{
	public class CheckList
	{
		private SortedDictionary<int, Rule> rules;

		public CheckList()
		{
			rules = new SortedDictionary<int, Rule>();
		}

		public Rule GetRule(int id)
		{
			if (rules.ContainsKey(id)) {
				return rules[id];
			}
			return null;
		}

		public int AddRule(Rule rule)
		{
			// SortedDictionary.Add throws on a duplicate id.
			rules.Add(rule.Id, rule);
			return rule.Id;
		}

		public void RemoveRule(int id)
		{
			if (rules.ContainsKey(id)) {
				rules.Remove(id);
			}
		}

		public bool CheckRules()
		{
			foreach (var r in rules.Values) {
				// Stops at the first failing rule, so later rules run neither their actions nor
				// their messages.
				if (!r.Check()) {
					return false;
				}
			}
			return true;
		}
	}
}
