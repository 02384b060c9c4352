/*
 * Resolves the file path of a SQLite database from its name.
 */
namespace FenraRo.DependencyServices
{
    public interface ISQLiteHelper
    {
        string GetDatabasePath(string databaseName);
    }
}
