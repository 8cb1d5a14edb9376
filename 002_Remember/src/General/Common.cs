namespace Remember.General
{
    /// <summary>
    /// The paths and the connection string of the database in use.
    /// </summary>
    public static class Common
    {
        public static string DB_FOLDER_PATH { get; set; } = "Data";

        public static string DB_PATH { get; set; } = @"Data\RemDB.sqlite";

        /// <summary>
        /// The connection string that DBInitializer.ChangeDBSource builds for DB_PATH.
        /// </summary>
        public static string CON_STR { get; set; } = "Data Source=|DataDirectory|" + DB_PATH + ";Version=3";
    }
}
