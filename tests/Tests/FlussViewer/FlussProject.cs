/*
 * Builds a throwaway SQLite project with the two result tables of a 2D Fluss calculation. Create
 * makes both tables and, unless told otherwise, writes three time steps ten minutes apart and the
 * rows from Points for two mesh points per step. Each call uses a new directory, so every project
 * is independent of the others.
 */
using System;
using System.IO;
using BaseLibrary.Database;
using Tests.Projects;

namespace Tests
{
    /// <summary>
    /// A small SQLite Fluss project with the two result tables FlussViewer reads: time steps 1 to 3
    /// and the water level and depth of two mesh points (point 2 is dry in step 1).
    /// </summary>
    internal static class FlussProject
    {
        /// <summary>
        /// Time of step 1; step n lies 10·(n−1) minutes later, so step 3 is 20 minutes after it.
        /// </summary>
        public static readonly DateTime FirstStep = new DateTime(2024, 5, 1, 10, 0, 0);

        /// <summary>
        /// Only these four columns of the point table are filled; the others stay NULL.
        /// </summary>
        private static readonly object[][] Points =
        {
            // Zeitschritt, NetzPunktNr, Wasserspiegel, Wassertiefe
            new object[] { 1, 1, 100.5, 0.5 }, new object[] { 1, 2, 100.0, 0.0 },
            new object[] { 2, 1, 101.0, 1.0 }, new object[] { 2, 2, 100.7, 0.7 },
            new object[] { 3, 1, 102.0, 2.0 }, new object[] { 3, 2, 101.2, 1.2 },
        };

        /// <summary>
        /// With withResults false both tables stay empty, for the project-without-results case.
        /// </summary>
        public static string Create(bool withResults = true)
        {
            string path = Path.Combine(TestFiles.NewDirectory(), "river.fdbs");
            using (var db = new SQLiteDatabaseConnection(path))
            {
                db.Open();
                db.ExecuteCommand("CREATE TABLE zFlu2D_Hydr_ErgebnisZeitschritt (Zeitschritt INTEGER, Zeit DATETIME, AnzIteration INTEGER)");
                db.ExecuteCommand("CREATE TABLE zFlu2D_Hydr_ErgebnisPktZeitschritt (Zeitschritt INTEGER, NetzPunktNr INTEGER, " +
                    "Wasserspiegel REAL, Wassertiefe REAL, Vx REAL, Vy REAL, V REAL, EnergieLinienHöhe REAL, Froudezahl REAL, " +
                    "Schleppspannung REAL, PktRB_Q REAL)");
                if (!withResults)
                {
                    return path;
                }
                for (int step = 1; step <= 3; step++)
                {
                    // Every step gets an iteration count of 3; its time is written as text that
                    // SQLite can read back as DATETIME.
                    ProjectFiles.Insert(db, "INSERT INTO zFlu2D_Hydr_ErgebnisZeitschritt VALUES (@p0, @p1, @p2)",
                        step, FirstStep.AddMinutes(10 * (step - 1)).ToString("yyyy-MM-dd HH:mm:ss"), 3);
                }
                foreach (object[] point in Points)
                {
                    ProjectFiles.Insert(db, "INSERT INTO zFlu2D_Hydr_ErgebnisPktZeitschritt (Zeitschritt, NetzPunktNr, Wasserspiegel, Wassertiefe) " +
                        "VALUES (@p0, @p1, @p2, @p3)", point);
                }
            }
            return path;
        }
    }
}
