/*
 * Single-operand SQL expressions: Not negates another expression, and OrderBy renders a sort
 * column with its direction.
 */
namespace BaseLibrary.Database.SqlGenerator
{
    public class Not : UnaryExpression
    {
        public Expression Expr { get; set; }

        public Not(Expression expr)
        {
            Expr = expr;
        }

        public override string Evaluate()
        {
            // The inner parentheses bind NOT to the whole operand, so "a = 1 OR b = 2" becomes
            // "(NOT (a = 1 OR b = 2))".
            return string.Format("(NOT ({0}))", Expr.Evaluate());
        }
    }

    public class OrderBy : UnaryExpression
    {
        public enum Order { ASC, DESC }

        public string SortColumn { get; set; }
        public Order SortOrder { get; set; }

        public OrderBy(string colName, Order ord)
        {
            SortColumn = colName;
            SortOrder = ord;
        }

        public override string Evaluate()
        {
            // The enum name is used directly as the keyword, for example "Name DESC".
            return string.Format("{0} {1}", SortColumn, SortOrder.ToString());
        }
    }
}
