/*
 * Runs PowerShell on either an inline command or a script file in a hidden child process and
 * returns what it wrote to standard output. Both methods share one pattern: blank input or a
 * missing script gives null, and any non-blank text on standard error is thrown as an exception
 * after the process exits, discarding the output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace BaseLibrary.Misc
{
    class Powershell
    {
        public string RunCommand(string cmdString)
        {
            if (string.IsNullOrWhiteSpace(cmdString))
            {
                return null;
            }

            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.FileName = "powershell.exe";
            // The command is placed in a script block inside double quotes, so embedded double
            // quotes are escaped with a backslash, and backslashes before them are doubled.
            string escapedCmdString = Regex.Replace(cmdString, @"(\\*)""", @"$1$1\""");
            // With cmdString Write-Output "hi" this yields -Command "& {Write-Output \"hi\"}"; the
            // tripled braces in the interpolated string give one literal brace around the value.
            procStartInfo.Arguments = $"-Command \"& {{{escapedCmdString}}}\"";

            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.RedirectStandardError = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;

            using Process process = new Process() { StartInfo = procStartInfo };
            process.Start();
            // Standard output is drained asynchronously while standard error is read
            // synchronously, because reading one stream to its end first could block if the other
            // pipe filled and the child waited on it.
            Task<string> stdOutTask = process.StandardOutput.ReadToEndAsync();
            string stdErr = process.StandardError.ReadToEnd();
            process.WaitForExit();

            // Only standard error decides failure; the exit code is not read, so even a warning
            // written there fails the call.
            if (!string.IsNullOrWhiteSpace(stdErr))
            {
                throw new Exception(stdErr);
            }

            return stdOutTask.Result;
        }

        public string RunScript(string scriptPath)
        {
            // Returns null rather than throwing when the path is blank or no file exists there.
            if (string.IsNullOrWhiteSpace(scriptPath) || !File.Exists(scriptPath))
            {
                return null;
            }

            ProcessStartInfo procStartInfo = new ProcessStartInfo();
            procStartInfo.FileName = "powershell.exe";
            // The path is passed quoted, so a path with spaces stays one argument.
            procStartInfo.Arguments = $"-File \"{scriptPath}\"";

            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.RedirectStandardError = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;

            using Process process = new Process() { StartInfo = procStartInfo };
            process.Start();
            Task<string> stdOutTask = process.StandardOutput.ReadToEndAsync();
            string stdErr = process.StandardError.ReadToEnd();
            process.WaitForExit();

            if (!string.IsNullOrWhiteSpace(stdErr))
            {
                throw new Exception(stdErr);
            }

            return stdOutTask.Result;
        }
    }
}
