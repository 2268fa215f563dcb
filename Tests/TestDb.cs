using System;
using System.Data.SQLite;
using System.IO;
using Common;

// One test at a time: the forms share one display, and in a run with the tests in parallel Mono
// once failed to load the native SQLite library for every test.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A fresh copy of the shipped database file for each test.
    /// </summary>
    static class TestDb
    {
        public static string Copy()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".sqlite");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DB", "teldalix.sqlite"), path);
            return path;
        }

        public static DbModel Open(string path = null)
        {
            return new DbModel("data source=" + (path ?? Copy()));
        }

        public static void Exec(string path, string sql)
        {
            using (var conn = new SQLiteConnection("data source=" + path))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
