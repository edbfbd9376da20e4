/*
 * Converts an Access database into a SQLite file through late-bound calls to a COM object created
 * from its ProgID. Before the conversion call, a background task tries for up to three seconds to
 * bring the converter process's main window to the foreground. The finally block cancels that task
 * and releases the COM object, whether the conversion returns or throws. A Failed result becomes a
 * DatabaseConversionException, and any other result is returned unchanged.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace BaseLibrary.Database.FormatConversion
{
    public class AccessToSQLiteConverter : ICyvizaDbFormatConverter
    {
        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        public ConversionResult Convert(string accessDbPath, string sqliteDbPath)
        {
            // Through dynamic, the GetProcessId and ConvertAccessToSQLite members are resolved at
            // run time against the COM object.
            dynamic oFormatConverter = Activator.CreateInstance(Type.GetTypeFromProgID("Cyviza.DbManagement.FormatConverter"));

            int processId = oFormatConverter.GetProcessId();
            CancellationTokenSource cts = new CancellationTokenSource();
            // Started before the conversion call, so the window can be raised while that call is
            // still running.
            BringFormatConverterToForeground(processId, cts.Token);

            try
            {
                ConversionResult tempResult = (ConversionResult)oFormatConverter.ConvertAccessToSQLite (accessDbPath, sqliteDbPath);
                if (tempResult == ConversionResult.Failed)
                {
                    throw new DatabaseConversionException(accessDbPath, sqliteDbPath);
                }
                return tempResult;
            }
            finally
            {
                // Stops the polling task early if the window never appeared before the conversion
                // ended.
                cts.Cancel();
                if (oFormatConverter != null && Marshal.IsComObject(oFormatConverter))
                {
                    // FinalReleaseComObject drops every runtime reference to the COM object at
                    // once rather than only one.
                    Marshal.FinalReleaseComObject(oFormatConverter);
                }
            }
        }

        private void BringFormatConverterToForeground(int processId, CancellationToken token)
        {
            Task.Factory.StartNew(() =>
            {
                // Polling every 150 ms until 3000 ms have passed gives at most 20 checks.
                int totalMaxWaitTime = 3000;
                int totalWaitTime = 0;
                int currentWaitTime = 150;

                do
                {
                    if (token.IsCancellationRequested)
                        break;

                    Process p = Process.GetProcessById(processId);
                    // MainWindowHandle stays zero until the process has shown a main window, so
                    // the loop keeps waiting until then.
                    if (p != null && p.MainWindowHandle != IntPtr.Zero)
                    {
                        SetForegroundWindow(p.MainWindowHandle);
                        break;
                    }

                    Thread.Sleep(currentWaitTime);
                    totalWaitTime += currentWaitTime;

                } while (totalWaitTime < totalMaxWaitTime);

                return;
            }, token);
        }
    }
}
