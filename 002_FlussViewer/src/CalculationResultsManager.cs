/*
 * Loads hydraulic calculation results from the project database and keeps them in memory by time
 * step and mesh point number. LoadTimeSteps has to run first, because LoadCalculationResults
 * returns at once while no time steps are known. LoadCalculationResults runs as a BackgroundWorker
 * DoWork handler: it reads one row per point and time step, reports progress at each new time
 * step, and clears everything on cancellation. GetLimitValues then scans the loaded points in a
 * time-step range for the smallest and largest value of one type, using
 * CalculationPointResult.GetCalculationValue to pick the field.
 */
using BaseLibrary.Extensions;
using BaseLibrary.ProjectClasses;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;

namespace FlussViewer
{
    class CalculationPointResult
    {
        public int Zeitschritt { get; set; }
        public int PunktNummer { get; set; }
        public float Wasserspiegel { get; set; }
        public float Wassertiefe { get; set; }
        public float Vx { get; set; }
        public float Vy { get; set; }
        public float V { get; set; }
        public float EnergielinienHoehe { get; set; }
        public float Froudezahl { get; set; }
        public float Schleppspannung { get; set; }
        public float PktRB_Q { get; set; }

        /// <summary>
        /// Ueberflutungsflaeche reuses the water depth. Any type not listed here, such as
        /// Gefahrenzonen or the Max types, gets Single.MinValue.
        /// </summary>
        public float GetCalculationValue(CalculationValueType cvt)
        {
            if (cvt == CalculationValueType.Wassertiefe) return Wassertiefe;
            if (cvt == CalculationValueType.Wasserspiegel) return Wasserspiegel;
            if (cvt == CalculationValueType.Fliessgeschwindigkeit) return V;
            if (cvt == CalculationValueType.Schleppspannung) return Schleppspannung;
            if (cvt == CalculationValueType.Froudezahl) return Froudezahl;
            if (cvt == CalculationValueType.Energielinienhoehe) return EnergielinienHoehe;
            if (cvt == CalculationValueType.Ueberflutungsflaeche) return Wassertiefe;
            return Single.MinValue; // "value for not yet implemented calculation value"
        }
    }

    class CalculationResultsManager
    {
        private readonly Project project;

        /// <summary>
        /// Filled by LoadTimeSteps and keyed by time step number; a repeated number replaces the
        /// earlier entry.
        /// </summary>
        private readonly Dictionary<int, CalculationTimeStep> timeSteps;

        /// <summary>
        /// The outer key is the time step and the inner key is the mesh point number (NetzPunktNr).
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, CalculationPointResult>> calculationResults;

        public CalculationResultsManager(Project project)
        {
            this.project = project;
            timeSteps = new Dictionary<int, CalculationTimeStep>();
            calculationResults = new Dictionary<int, Dictionary<int, CalculationPointResult>>();
        }

        /// <summary>
        /// Returns a new list, so callers can't change the stored time steps. The order is the
        /// dictionary's enumeration order, not a sort by time step.
        /// </summary>
        public List<CalculationTimeStep> GetTimeSteps()
        {
            List<CalculationTimeStep> tsList = new List<CalculationTimeStep>(timeSteps.Count);
            foreach (KeyValuePair<int, CalculationTimeStep> keyValuePair in timeSteps) tsList.Add(keyValuePair.Value);
            return tsList;
        }

        /// <summary>
        /// The range is inclusive at both ends by TimeStep number. With no usable value it returns
        /// (Single.MaxValue, Single.MinValue), so min &gt; max means nothing was found.
        /// </summary>
        public Tuple<float,float> GetLimitValues(CalculationValue cv, CalculationTimeStep tsStart, CalculationTimeStep tsEnd)
        {
            float minLimit = Single.MaxValue;
            float maxLimit = Single.MinValue;
            foreach (int timeStep in timeSteps.Keys)
            {
                if (timeStep >= tsStart.TimeStep && timeStep <= tsEnd.TimeStep && calculationResults.ContainsKey(timeStep))
                {
                    foreach (CalculationPointResult cpr in calculationResults[timeStep].Values)
                    {
                        float value = cpr.GetCalculationValue(cv.CalcValueType);
                        // Zero readings are skipped so they don't become the minimum. For example,
                        // depths 0, 0.4 and 1.2 give (0.4, 1.2).
                        if (value != 0f) {
                            minLimit = Math.Min(minLimit, value);
                            maxLimit = Math.Max(maxLimit, value);
                        }
                    }
                }   
            }
            return Tuple.Create(minLimit,maxLimit);
        }

        public void LoadTimeSteps()
        {
            string sqlCommandString = "SELECT Zeitschritt, Zeit, AnzIteration FROM zFlu2D_Hydr_ErgebnisZeitschritt ORDER BY Zeitschritt;";
            using (DbDataReader dr = project.ProjectDb.ExecuteReader(sqlCommandString)) 
            { 
                while (dr.Read()) 
                {
                    int ts = dr.SafeToInt("Zeitschritt");
                    DateTime t = dr.SafeToDateTime("Zeit");
                    int numIter = dr.SafeToInt("AnzIteration");
                    // The description is the time in the current culture's general "G" date/time
                    // format.
                    timeSteps[ts] = new CalculationTimeStep(ts, string.Format("{0:G}", t), numIter);
                }
            }
        }

        public void LoadCalculationResults(object sender, DoWorkEventArgs args)
        {
            BackgroundWorker worker = (BackgroundWorker)sender;
            // Without time steps there is nothing to measure progress against. Once results are
            // loaded, a second call leaves them unchanged.
            if (timeSteps.Count == 0 || calculationResults.Count != 0) return;
            // Example: with 40 time steps, the 10th distinct Zeitschritt reports 25 percent.
            int totalTimeStepCount = timeSteps.Count;
            int loadedTimeStepCount = 0;
            int lastTimeStep = -1;
            string sqlCommandString = "SELECT * FROM zFlu2D_Hydr_ErgebnisPktZeitschritt ORDER BY Zeitschritt, NetzPunktNr;";
            using (DbDataReader data = project.ProjectDb.ExecuteReader(sqlCommandString)) 
            { 
                while (data.Read()) 
                {
                    // Partial data is dropped so the Count guard above won't take an interrupted
                    // load for a complete one. The next call loads everything again.
                    if (worker.CancellationPending) { calculationResults.Clear(); return; }
                    int zeitschritt = data.SafeToInt("Zeitschritt");
                    int pktNr = data.SafeToInt("NetzPunktNr");
                    // This relies on the ORDER BY Zeitschritt, which keeps each step's rows
                    // together, so a change in value marks a new step and a new inner dictionary.
                    if (zeitschritt != lastTimeStep)
                    {
                        lastTimeStep = zeitschritt;
                        loadedTimeStepCount++;
                        worker.ReportProgress((int)(100.0 * loadedTimeStepCount / totalTimeStepCount));
                        calculationResults[zeitschritt] = new Dictionary<int, CalculationPointResult>();

                    }
                    // A repeated (Zeitschritt, NetzPunktNr) row overwrites the earlier point
                    // result.
                    calculationResults[zeitschritt][pktNr] = new CalculationPointResult()
                    {
                        Zeitschritt = zeitschritt,
                        PunktNummer = pktNr,
                        Wasserspiegel = data.SafeToFloat("Wasserspiegel"),
                        Wassertiefe = data.SafeToFloat("Wassertiefe"),
                        Vx = data.SafeToFloat("Vx"),
                        Vy = data.SafeToFloat("Vy"),
                        V = data.SafeToFloat("V"),
                        EnergielinienHoehe = data.SafeToFloat("EnergieLinienHöhe"),
                        Froudezahl = data.SafeToFloat("Froudezahl"),
                        Schleppspannung = data.SafeToFloat("Schleppspannung"),
                        PktRB_Q = data.SafeToFloat("PktRB_Q"),
                    };
                }
            }
        }
    }
}
