/*
 * Two formats, ACCESS (0) and SQLITEV3 (1); ACCESS2000 and MDBV97 are aliases equal to ACCESS.
 */
namespace BaseLibrary.Database
{
    public enum DatabaseFormat
    {
        ACCESS,
        SQLITEV3,
        ACCESS2000 = ACCESS,
        MDBV97 = ACCESS
    }
}
