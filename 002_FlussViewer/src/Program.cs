/*
 * Names the program before any window is created, then runs the Main form on an STA thread.
 */
using System;
using System.Windows.Forms;

using BaseLibrary.Misc;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace FlussViewer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ProgramInformation.ProgramName = "FlussViewer";
            Application.EnableVisualStyles();
            // This must run before any control is created.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
