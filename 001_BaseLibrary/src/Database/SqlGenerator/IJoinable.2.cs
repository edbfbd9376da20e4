namespace BaseLibrary.Database.SqlGenerator
{
    /// <summary>
    /// A part of a generated SQL statement that renders itself as text.
    /// </summary>
    public interface IJoinable
    {
        string Evaluate();
    }
}
