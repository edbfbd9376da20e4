namespace BaseLibrary.Database.SqlGenerator
{
    /// <summary>
    /// Base for expressions that combine two operands.
    /// Adds nothing to Expression; it groups two-operand expressions such as Join.
    /// </summary>
    public abstract class BinaryExpression : Expression
    {
        protected BinaryExpression() : base() { }
    }

    public class BinaryOperator : BinaryExpression
    {
        public Expression LeftOperand { get; set; }
        public Expression RightOperand { get; set; }
        public OperatorType OpType { get; set; }
        public enum OperatorType
        {
            AND,
            OR
        }

        public BinaryOperator(Expression lhs, OperatorType opType, Expression rhs)
            : base()
        {
            LeftOperand = lhs;
            OpType = opType;
            RightOperand = rhs;
        }

        /// <summary>
        /// A logical AND or OR of two expressions, e.g. ((a=1) AND (b=2)) when both sides are
        /// conditions. Both operands must be non-null.
        /// </summary>
        public override string Evaluate()
        {
            // Parenthesize the entire expression to simplify when used inside a larger expression
            return string.Format("({0} {1} {2})", LeftOperand.Evaluate(), OpType.ToString(), RightOperand.Evaluate());
        }
    }

    public class AndOperator : BinaryOperator
    {
        public AndOperator(Expression lhs, Expression rhs) : base(lhs, OperatorType.AND, rhs) { }
    }

    public class OrOperator : BinaryOperator
    {
        public OrOperator(Expression lhs, Expression rhs) : base(lhs, OperatorType.OR, rhs) { }
    }

    public class SetOperator : BinaryExpression
    {
        public Expression LeftOperand { get; set; }
        public Expression RightOperand { get; set; }
        public OperatorType OpType { get; set; }
        public enum OperatorType
        {
            UNION,
            INTERSECT,
            EXCEPT
        }

        public SetOperator(Expression lhs, OperatorType opType, Expression rhs)
            : base()
        {
            LeftOperand = lhs;
            OpType = opType;
            RightOperand = rhs;
        }

        /// <summary>
        /// Combines two queries with UNION, INTERSECT or EXCEPT; the operator's enum name is
        /// emitted as the SQL keyword.
        /// </summary>
        public override string Evaluate()
        {
            // Parenthesize the lhs and rhs in case these are compound expressions
            return string.Format("({0}) {1} ({2})", LeftOperand.Evaluate(), OpType.ToString(), RightOperand.Evaluate());
        }
    }
}
