/*
 * Models SQL fragments as a tree of nodes, each of which renders itself to text through Evaluate,
 * with composite nodes building their text from their children's Evaluate results. Every node
 * takes a sequential id from one static counter when it is constructed, and Table uses that id to
 * form a default alias. Condition wraps raw text in parentheses, StringExpression returns its text
 * unchanged, and ExpressionList joins its members with commas.
 */
using System.Collections.Generic;
using System.Linq;

namespace BaseLibrary.Database.SqlGenerator
{
    public abstract class Expression : IJoinable
    {
        /// <summary>
        /// Shared by every Expression subclass and advanced once per construction; the
        /// post-increment in GetNextId makes the first id 0.
        /// </summary>
        protected static int idCounter;
        protected int id;
        protected static int GetNextId() { return idCounter++; }

        public virtual string Evaluate()
        {
            return "";
        }

        /// <summary>
        /// Each subclass constructor chains here through base(), so every instance gets its id
        /// before its own fields are set.
        /// </summary>
        protected Expression()
        {
            id = GetNextId();
        }
    }

    public class Condition : Expression
    {
        public string ConditionExpr { get; set; }

        public Condition(string cond)
            : base()
        {
            ConditionExpr = cond;
        }

        /// <summary>
        /// The parentheses keep precedence when the condition is embedded in a larger expression,
        /// e.g. "a = 1" renders as "(a = 1)".
        /// </summary>
        public override string Evaluate()
        {
            return string.Format("({0})", ConditionExpr);
        }
    }

    public class StringExpression : Expression
    {
        public string StringExpr { get; set; }

        public StringExpression(string expr)
            : base()
        {
            StringExpr = expr;
        }

        public override string Evaluate()
        {
            return StringExpr;
        }
    }

    public class ExpressionList : Expression
    {
        private List<Expression> expressionList;
        public IEnumerable<Expression> ExprList { get { return expressionList; } }

        public ExpressionList() : base()
        {
            expressionList = new List<Expression>();
        }

        public ExpressionList(IEnumerable<Expression> coll) : base()
        {
            expressionList = new List<Expression>(coll);
        }

        public int CountExpressions { get { return expressionList.Count; } }

        public virtual void Add(Expression expr)
        {
            expressionList.Add(expr);
        }

        public virtual void Remove(Expression expr)
        {
            expressionList.Remove(expr);
        }

        public override string Evaluate()
        {
            // An empty list renders as an empty string rather than a stray separator.
            if (expressionList.Count == 0)
            {
                return "";
            }

            string[] exprs = new string[expressionList.Count];
            for (int i = 0; i < expressionList.Count; i++)
            {
                exprs[i] = expressionList[i].Evaluate();
            }

            // For example, members rendering "a" and "b" give "a, b".
            return string.Join(", ", exprs);
        }
    }

    public class Table : Expression, IJoinable
    {
        protected static readonly string TABLE_PREFIX = "t_";

        public string TableName
        {
            get;
            private set;
        }

        public string TableAlias { get; set; }

        /// <summary>
        /// Constructor that can be used for temporaty tables
        /// </summary>
        /// <param name="tableName"></param>
        public Table(string tableName) : base()
        {
            TableName = tableName;
        }

        /// <summary>
        /// Constructor to be used when defining the primary table for an alias entry
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="tableAlias"></param>
        public Table(string tableName, string tableAlias) : this(tableName)
        {
            TableAlias = tableAlias;
        }

        protected virtual string MakeTableAlias()
        {
            // Without an alias the default is prefix + name + id, e.g. table "Orders" with id 7
            // gives "t_Orders7"; because id is fixed at construction, GetColName and Evaluate on
            // one instance always produce the same alias.
            if (string.IsNullOrEmpty(TableAlias))
            {
                return TABLE_PREFIX + TableName + this.id.ToString();
            }
            return TableAlias;
        }

        public virtual string GetColName(string column)
        {
            return string.Format("{0}.{1}", MakeTableAlias(), column);
        }

        /// <summary>
        /// For example "Orders AS [t_Orders7]", or "Orders AS [o]" when the alias "o" was given.
        /// </summary>
        public override string Evaluate()
        {
            return string.Format("{0} AS [{1}]", TableName, MakeTableAlias());
        }
    }
}
