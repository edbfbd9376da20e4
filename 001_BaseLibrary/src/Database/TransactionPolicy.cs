/*
 * Four policies: transactions always, never, or only for SQLite or Access.
 */
namespace BaseLibrary.Database
{
    public enum TransactionPolicy
    {
        Always,

        Never,

        SQLiteOnly,

        AccessOnly
    };
}
