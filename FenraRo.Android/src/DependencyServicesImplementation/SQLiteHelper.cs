/*
 * Builds the full path of a SQLite database file by joining the given name onto the folder that
 * Environment reports as MyDocuments.
 */
using System;
using System.IO;
using FenraRo.DependencyServices;
using FenraRo.Android.DependencyServicesImplementation;

[assembly: Xamarin.Forms.Dependency(typeof(SQLiteHelper))]
namespace FenraRo.Android.DependencyServicesImplementation
{
    public class SQLiteHelper : ISQLiteHelper
    {
        public string GetDatabasePath(string databaseName)
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            // The name is used as given, so a name such as "app.db3" ends up directly in that
            // folder.
            return Path.Combine(path, databaseName);
        }
    }
}
