/*
 * Named integer results of CyvizaDb800 calls; callers treat OK as success and the two user-refusal
 * codes as a false result rather than an error.
 */
namespace BaseLibrary.CyvizaDb800
{
    internal class CyvizaDb800ReturnCodes
    {
        public const int OK = 0;
        public const int USER_REFUSED_DB_UPDATE = 27002;
        public const int USER_CANCELLED_UPDATE_OPERATION = 27004;

        public const int PROJECTDB_NOT_OF_EXPECTED_TYPE = 27012;
        public const int REFDB_NOT_OF_EXPECTED_TYPE = 27013;
        public const int ADRDB_NOT_OF_EXPECTED_TYPE = 27014;
        public const int REF_AND_ADR_DB_PATH_IDENTICAL = 27015;
    }
}
