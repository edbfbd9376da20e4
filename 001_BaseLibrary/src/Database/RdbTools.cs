/*
 * Reads project settings through a generic DatabaseConnection: the hydraulic calculation method
 * from tabParaHydraulik, and version data from tab_Version filtered by project type. Each method
 * creates and disposes its own command and reader, and relies on the connection already being
 * open.
 */
using System;
using System.Data.Common;
using BaseLibrary.Extensions; 
using BaseLibrary.GlobalEnums;
using BaseLibrary.Misc;

namespace BaseLibrary.Database
{
    public static class RdbTools
    {
        public static HydraulicCalculationMethod GetCalculationMethod(DatabaseConnection dbConnection)
        {
            // Stationary is returned when the table has no row. Only the first row is ever read.
            HydraulicCalculationMethod m = HydraulicCalculationMethod.Stationary;
            using (DbCommand cmd = dbConnection.CreateCommand("SELECT Verfahren FROM tabParaHydraulik;"))
            using (DbDataReader r = cmd.ExecuteReader())
            {
                if (r.Read())
                {
                    // The integer is cast to the enum without a range check, so an undefined
                    // stored number becomes an undefined enum value.
                    m = (HydraulicCalculationMethod)r.SafeToInt(0);
                }
            }
            return m;
        }

        /// <summary>
        /// Queries the maximal stored version of a given project type.
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <param name="projectType"></param>
        /// <returns></returns>
        public static float GetProjectVersion(DatabaseConnection dbConnection, LisyProjectType projectType)
        {
            string query = "SELECT MAX(Datenbankversion) FROM tab_Version WHERE Projekttyp=@projectType;";
            using (var cmd = dbConnection.CreateCommand(query))
            {
                // The enum is passed as its integer value to match the numeric Projekttyp column.
                cmd.Parameters.Add(dbConnection.CreateParameter("projectType", (int)projectType));

                // MAX yields a single NULL value when no row matches the type, so the result then
                // depends on how SafeCast.ToFloat treats DBNull.
                return SafeCast.ToFloat(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Query info about all DB versions stored in table tab_Version
        /// </summary>
        /// <param name="dbConnection"></param>
        /// <returns></returns>
        public static ProjectVersionInfo GetProjectVersionInfo(DatabaseConnection dbConnection, LisyProjectType projectType)
        {
            string query = "SELECT * FROM tab_Version WHERE Projekttyp=@projectType";
            using (var cmd = dbConnection.CreateCommand(query))
            {
                cmd.Parameters.Add(dbConnection.CreateParameter("projectType", (int)projectType));

                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    // Null signals that no version row exists for this project type.
                    if (!dr.Read())
                    {
                        return null;
                    }

                    // Only the first matching row is used. The query has no ORDER BY, so with
                    // several rows the choice follows the database's return order.
                    ProjectVersionInfo sVersion = new ProjectVersionInfo();
                    sVersion.Version = dr.SafeToFloat("Datenbankversion");
                    sVersion.LCID = dr.SafeToInt("LCID");
                    sVersion.ProjectType = projectType;

                    // Exceptions are swallowed here, so a missing or unreadable descriptive column
                    // leaves that field and the ones after it at their defaults. Version, LCID and
                    // type are still returned.
                    try
                    {                        
                        sVersion.LisyPath = dr.SafeToString("LisyPfad");
                        sVersion.ComputerName = dr.SafeToString("Computername");
                        sVersion.UserName = dr.SafeToString("Benutzername");
                        sVersion.Date = dr.SafeToDateTime("Anpassungsdatum");
                    }
                    catch { }


                    return sVersion;
                }
            }
        }
    }
}
