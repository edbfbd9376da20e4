/*
 * Three dependency levels: none, reference database, or reference and address database.
 */
namespace BaseLibrary.ProjectClasses
{
    public enum DependencyDatabases
    {
        None,
        ReferenceDatabase,
        ReferenceAndAddressDatabase
    }
}
