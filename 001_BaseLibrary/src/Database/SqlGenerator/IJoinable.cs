/*
 * Common contract for SQL fragments that can stand in a FROM clause or a join.
 */
namespace BaseLibrary.Database.SqlGenerator
{
    public interface IJoinable
    {
        string Evaluate();
    }
}
