/*
 * Collects indented text lines in memory and returns them as a string or writes them to a file.
 * The constructor that takes a description first writes a header block. AddLine puts the current
 * indent in front of each line, and either indent property rebuilds that indent whenever it
 * changes.
 */
using BaseLibrary.Misc;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace BaseLibrary.Logging
{
    public class SimpleLogger
    {
        private StringBuilder stringBuilder;

        private int indentLevel_;

        private char indentChar_;

        private string indentString;

        public int IndentLevel
        {
            get
            {
                return indentLevel_;
            }
            set
            {
                // Negative levels are clamped to zero, so -3 gives 0; indentString is rebuilt so
                // that later AddLine calls use it.
                indentLevel_ = Math.Max(0, value);
                indentString = new string(IndentChar, indentLevel_);
            }
        }

        public char IndentChar
        {
            get
            {
                return indentChar_;
            }
            set
            {
                indentChar_ = value;
                indentString = new string(IndentChar, indentLevel_);
            }
        }

        public bool HasContent { get; private set; }

        public SimpleLogger()
        {
            stringBuilder = new StringBuilder();
            // indentChar_ must be set before IndentLevel, because the IndentLevel setter builds
            // indentString from IndentChar.
            indentChar_ = ' ';
            IndentLevel = 0;
        }

        public SimpleLogger(string logDescription)
            : this()
        {
            // 1. Write the header
            var title = String.Format(SimpleLoggerResource.LOG_HEADER_TITLE, ProgramInformation.ProgramInfo, logDescription);
            var date = String.Format(SimpleLoggerResource.LOG_HEADER_DATE, DateTime.Now);
            // The dashes match the longer header line; a 40-character title and a 28-character
            // date give 40 dashes.
            string underline = new string('-', Math.Max(title.Length, date.Length));

            stringBuilder.AppendLine(title);
            stringBuilder.AppendLine(date);
            stringBuilder.AppendLine(underline);
            stringBuilder.AppendLine("");
        }

        public void AddLine(string text)
        {
            // Only AddLine sets HasContent, so a log that holds just the header still reports
            // false.
            HasContent = true;
            stringBuilder.AppendLine(indentString + text);
        }

        public void Clear()
        {
            HasContent = false;
            // Clear also discards the header written by the constructor.
            stringBuilder = new StringBuilder();
        }

        public string GetLogContent()
        {
            return stringBuilder.ToString();
        }

        public void Save(string filePath)
        {
            var content = stringBuilder.ToString();
            // Writes the whole buffer and replaces any existing file at filePath.
            File.WriteAllText(filePath, content);
        }
    }
}
