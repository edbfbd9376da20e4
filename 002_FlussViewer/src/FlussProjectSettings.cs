/*
 * Project settings that store nothing: reading and writing both leave the database untouched.
 */
using BaseLibrary.Database;
using BaseLibrary.ProjectClasses;

namespace FlussViewer
{
    internal class FlussProjectSettings : ProjectSettings
    {
        public override void ReadSettings(DatabaseConnection db)
        {
        }

        public override void WriteSettings(DatabaseConnection db)
        {
        }
    }
}
