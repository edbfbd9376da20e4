/*
 * Builds a SELECT statement as text from optional expression parts. Evaluate writes SELECT, FROM,
 * WHERE and ORDER BY on separate lines and leaves WHERE and ORDER BY out when they are unset. A
 * missing select list, or one that evaluates to empty, becomes "*".
 */
using System;

namespace BaseLibrary.Database.SqlGenerator
{
    public class SelectQuery : IJoinable
    {
        public Expression  SelectExpression { get; set; }
        public IJoinable   FromExpression { get; set; }
        public Expression  WhereExpression { get; set; }
        public Expression  OrderExpression { get; set; }

        public SelectQuery()
        {
        }

        public string Evaluate()
        {
            string tmp = "SELECT ";

            if (SelectExpression != null)
            {
                string select_str = SelectExpression.Evaluate();

                // An empty select list would leave "SELECT" with no columns, so it falls back to
                // "*".
                if (String.IsNullOrEmpty(select_str))
                {
                    tmp += "* ";
                }
                else
                {
                    tmp += select_str;
                }
            }
            else
            {
                tmp += "* ";
            }



            if (FromExpression == null)
            {
                // FROM is the only required part, so Evaluate fails here instead of emitting an
                // incomplete statement.
                throw new InvalidOperationException(
                    "<FROM> expression is null");
            }
            else
            {
                // The source is always parenthesised, so with only FromExpression set to query Q
                // the result is "SELECT * \nFROM (Q)".
                tmp += "\nFROM (" + FromExpression.Evaluate() + ")";
            }


            if (WhereExpression != null)
            {
                tmp += "\nWHERE " + WhereExpression.Evaluate();
            }

            if (OrderExpression != null)
            {
                tmp += "\nORDER BY " + OrderExpression.Evaluate();
            }

            return tmp;
        }
    }
}
