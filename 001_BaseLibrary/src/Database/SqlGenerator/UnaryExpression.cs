/*
 * Abstract base for the single-operand expressions Not and OrderBy.
 */
namespace BaseLibrary.Database.SqlGenerator
{
    public abstract class UnaryExpression : Expression
    {
        protected UnaryExpression()
        {
        }
    }
}
