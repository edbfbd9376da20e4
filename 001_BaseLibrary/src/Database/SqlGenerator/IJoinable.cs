namespace BaseLibrary.Database.SqlGenerator
{
    public interface IJoinable
    {
        /// <summary>
        /// Returns SQL text usable as a FROM source or a join operand.
        /// </summary>
        string Evaluate();
    }
}
