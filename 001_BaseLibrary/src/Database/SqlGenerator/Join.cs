using System;

namespace BaseLibrary.Database.SqlGenerator
{
    /// <summary>
    /// Because a Join is itself IJoinable, it can be the left or right side of another Join, so
    /// joins nest to any depth.
    /// </summary>
    public class Join : BinaryExpression, IJoinable
    {
        public enum JoinType { INNER_JOIN, OUTER_JOIN, LEFT_OUTER_JOIN, RIGHT_OUTER_JOIN, FULL_OUTER_JOIN };
        public enum OperatorType { OP_EQUAL, OP_NOT_EQUAL };
        private JoinType   joinType;
        private OperatorType opType;
        private string leftColumn;
        private string rightColumn;

        public IJoinable LeftExpression { get; set; }
        public IJoinable RightExpression { get; set; }

        /// <summary>
        /// LeftExpression and RightExpression must both be set before Evaluate, which calls
        /// Evaluate on each of them.
        /// </summary>
        public virtual void JoinWhat(IJoinable lhs, JoinType joinType, IJoinable rhs)
        {
            LeftExpression   = lhs;
            this.joinType    = joinType;
            RightExpression  = rhs;
        }

        public virtual void JoinInner(IJoinable lhs, IJoinable rhs)
        {
            JoinWhat(lhs, JoinType.INNER_JOIN, rhs);
        }

        public virtual void JoinOn(string lhs, OperatorType opType, string rhs)
        {
            leftColumn      = lhs;
            this.opType     = opType;
            rightColumn     = rhs;
        }

        public virtual void JoinOnEq(string lhs, string rhs)
        {
            JoinOn(lhs, OperatorType.OP_EQUAL, rhs);
        }

        /// <summary>
        /// Constructs a sql-expression that represents the whole join.
        /// </summary>
        /// <returns>A sql-expression string</returns>
        public override string Evaluate()
        {
            // The enum name becomes the SQL keyword by turning underscores into spaces. For
            // example, LEFT_OUTER_JOIN gives "(A LEFT OUTER JOIN B ON A.x = B.y)". The outer
            // parentheses keep nested joins grouped.
            // A query operand is a subquery, so it gets parentheses of its own.
            return String.Format("({0} {1} {2} ON {3} {4} {5})",
                LeftExpression is SelectQuery ? "(" + LeftExpression.Evaluate() + ")" : LeftExpression.Evaluate(),
                joinType.ToString().Replace('_', ' '),
                RightExpression is SelectQuery ? "(" + RightExpression.Evaluate() + ")" : RightExpression.Evaluate(),
                leftColumn,
                opType == OperatorType.OP_EQUAL ? "=" : "<>", // we dont have to use a lookup-table here, because there are only two operator-types
                rightColumn);
        }
    }
}
