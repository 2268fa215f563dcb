using System;
using System.Data.SQLite;
using System.IO;
using Common;

// One test at a time: Mono can fail to load the native SQLite library when two threads first
// call it at once, and the forms share one display.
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
