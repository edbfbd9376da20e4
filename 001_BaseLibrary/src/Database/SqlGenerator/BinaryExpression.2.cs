namespace BaseLibrary.Database.SqlGenerator
{
    /// <summary>
    /// Adds nothing to Expression; it groups two-operand expressions such as Join.
    /// </summary>
    public class BinaryExpression : Expression
    {
    }
}
