using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using Remember;
using Remember.General;

namespace Remember.Tests
{
    /// <summary>
    /// Gives each database test a fresh folder, as the program's own folder would be.
    /// </summary>
    internal static class TestDb
    {
        public const string MAIN_DB = "Data/RemDB.sqlite";

        /// <summary>
        /// Points the current directory and DataDirectory at a new folder that holds an empty
        /// main database file, as FixDbPath leaves it.
        /// </summary>
        public static void UseFreshFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "remember-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Data"));
            Directory.SetCurrentDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            File.WriteAllBytes(Path.Combine(dir, MAIN_DB), new byte[0]);
            Common.DB_PATH = MAIN_DB;
            Handler.ResetContext();
        }

        /// <summary>
        /// A fresh folder with the main database prepared as the program starts.
        /// </summary>
        public static void Initialize()
        {
            UseFreshFolder();
            DBInitializer.Initialize(MAIN_DB);
        }

        /// <summary>
        /// Runs a statement on the database file at the specified path, apart from Handler, with
        /// the values as @p0, @p1 and so on, and gives the first column of its rows.
        /// </summary>
        public static List<object> Query(string path, string sql, params object[] values)
        {
            var rows = new List<object>();
            using (var con = new SQLiteConnection("Data Source=" + path))
            {
                con.Open();
                using (var cmd = new SQLiteCommand(sql, con))
                {
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    using (var dr = cmd.ExecuteReader())
                        while (dr.Read())
                            rows.Add(dr[0]);
                }
            }
            return rows;
        }
    }
}
