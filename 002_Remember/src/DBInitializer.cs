using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Remember
{
    /// <summary>
    /// An static class that represent initialzer for data base
    /// .
    /// </summary>
    public static class DBInitializer
    {
        /// <summary>
        /// This is the schema kept in code. InitTables uses it to create missing tables, and
        /// RemoveColUserIdInTask uses it to rebuild Tasks.
        /// </summary>
        private static List<Table> VTables { get; set; }

        /// <summary>
        /// Initializes the data base.
        /// </summary>
        public static void Initialize(string dbPath = "")
        {
            // Order matters here. VTables must be filled before the table creation and the Tasks
            // rebuild read it.
            InitVirtualTables();
            // This runs before ChangeDBSource, so it checks and copies to the default DB_PATH, not
            // to a dbPath passed in.
            FixDbPath();
            ChangeDBSource(dbPath);

            // If no bundled copy was found, an empty file is created. This connection is never
            // opened.
            if(!System.IO.File.Exists(General.Common.DB_PATH))
            {
                using (SQLiteConnection emptyCon = new SQLiteConnection(General.Common.CON_STR))
                {
                    SQLiteConnection.CreateFile(General.Common.DB_PATH);
                    emptyCon.SetPassword("DB_PASSWORD_PLACEHOLDER");
                }
            }
           
            // This runs on every start. The served SQLite has no encryption, so the connection
            // string carries no password and the ChangePassword call fails and is ignored.
            ChangePassword();
            // This only creates tables that are missing. Existing tables keep their shape, which
            // is why ApplyUpdates follows.
            InitTables();
            ApplyUpdates();

            // Called only after the schema is complete, so Handler can rely on every table and
            // column.
            Handler.InitializeDB();
        }

        /// <summary>
        /// Fixes the DB path if its invalid.
        /// </summary>
        private static void FixDbPath()
        {
            // An existing database is never replaced. Only when it is missing is the folder
            // ensured and Data\RemDB.sqlite from the program folder copied in.
            if (System.IO.File.Exists(General.Common.DB_PATH)) return;
            if (!System.IO.Directory.Exists(General.Common.DB_FOLDER_PATH))
                System.IO.Directory.CreateDirectory(General.Common.DB_FOLDER_PATH);

            string updatedDbPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Data\\RemDB.sqlite");
            if (System.IO.File.Exists(updatedDbPath))
                System.IO.File.Copy(updatedDbPath, General.Common.DB_PATH);
        }

        /// <summary>
        /// Changes the DB source.
        /// </summary>
        /// <param name="dbPath">The database path.</param>
        public static void ChangeDBSource(string dbPath)
        {
            // A null or empty dbPath keeps the current path, but the connection string is still
            // rebuilt.
            General.Common.DB_PATH = string.IsNullOrEmpty(dbPath) ? General.Common.DB_PATH : dbPath;
            General.Common.CON_STR = "Data Source=|DataDirectory|" + General.Common.DB_PATH + ";Version=3";
        }

        /// <summary>
        /// Changes the password.
        /// </summary>
        /// <param name="conStr">The con string.</param>
        private static void ChangePassword(string conStr = "")
        {
            using (SQLiteConnection con = new SQLiteConnection(string.IsNullOrEmpty(conStr) ? General.Common.CON_STR : conStr))
            {
                try
                {
                    con.Open();
                    con.ChangePassword("DB_PASSWORD_PLACEHOLDER");
                    con.Close();
                }
                catch (Exception)
                {
                    con.Close();
                    // The retry happens only from the top-level call, because conStr is empty only
                    // there. That gives at most two attempts, and all exceptions are swallowed.
                    if (conStr == "")
                        ChangePassword(General.Common.CON_STR.Replace("password=DB_PASSWORD_PLACEHOLDER", ""));
                }
            }
        }

        /// <summary>
        /// Initializes the virtual tables collection that represents the DB tables.
        /// </summary>
        private static void InitVirtualTables()
        {
            // The list is recreated on each call, so calling Initialize again does not duplicate
            // tables.
            VTables = new List<Table>();

            Table AlguriesTable = new Table("Alguritems");
            AlguriesTable.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
            AlguriesTable.AddColumn("Name", "nvarchar (150) NOT NULL");
            AlguriesTable.AddColumn("Pattern", "TEXT NOT NULL");
            AlguriesTable.AddColumn("Explain", "TEXT");
            AlguriesTable.AddColumn("Infinate", "bit NOT NULL");
            VTables.Add(AlguriesTable);

            Table catTable = new Table("Categories");
            catTable.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
            catTable.AddColumn("Name", "nvarchar (50) NOT NULL");
            catTable.AddColumn("Color", "nvarchar (50)");
            VTables.Add(catTable);

            Table settingTable = new Table("Settings");
            settingTable.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
            settingTable.AddColumn("Key", "nvarchar (50) NOT NULL");
            settingTable.AddColumn("Value", "nvarchar (50)");
            VTables.Add(settingTable);

            Table userTable = new Table("Users");
            userTable.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
            userTable.AddColumn("FullName", "nvarchar (100) NOT NULL");
            userTable.AddColumn("UserName", "nvarchar (20) NOT NULL");
            userTable.AddColumn("Password", "nvarchar (20) NOT NULL");
            VTables.Add(userTable);

            Table taskTable = new Table("Tasks");
            taskTable.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT");
            // The order of these Tasks columns must match the SELECT list in
            // RemoveColUserIdInTask. An added column makes that insert fail, because the column
            // count no longer matches.
            taskTable.AddColumn("TaskId", "INTEGER NOT NULL");
            taskTable.AddColumn("Text", "nvarchar (500) NOT NULL");
            taskTable.AddColumn("Alguritem", "nvarchar (500)");
            taskTable.AddColumn("Date", "datetime NOT NULL");
            taskTable.AddColumn("Color", "nvarchar (10) NOT NULL");
            taskTable.AddColumn("IsFinished", "bit NOT NULL");
            taskTable.AddColumn("CategoryId", "INTEGER");
            taskTable.AddColumn("NextTask", "INTEGER");
            taskTable.AddConstraint("CONSTRAINT `FK_Tasks_Categories` FOREIGN KEY(`CategoryId`) REFERENCES `Categories`(`Id`)");
            taskTable.AddConstraint("CONSTRAINT `FK_Tasks_Alguritems` FOREIGN KEY(`Alguritem`) REFERENCES `Alguritems`(`Id`)");
            VTables.Add(taskTable);
        }

        /// <summary>
        /// Initializes the tables.
        /// </summary>
        private static void InitTables()
        {
            using (SQLiteConnection con = new SQLiteConnection(General.Common.CON_STR))
            {
                con.Open();
                foreach (Table t in VTables)
                {
                    // Only absent tables are created.
                    if (IsTableMissing(t.Name, con))
                    {
                        CreateTable(t, con);
                    }
                }
                con.Close();
            }
        }

        /// <summary>
        /// Applies the updates to current DataBase.
        /// </summary>
        private static void ApplyUpdates()
        {
            using (SQLiteConnection con = new SQLiteConnection(General.Common.CON_STR))
            {
                con.Open();
                // The rebuild copies only nine named columns and drops any others. The Comment
                // column therefore has to be added after it.
                RemoveColUserIdInTask(con);
                AddColColorInCategories(con);
                AddCommentInTasks(con);

                con.Close();
            }
        }

        /// <summary>
        /// Adds the comment in tasks.
        /// </summary>
        /// <param name="c">The c.</param>
        private static void AddCommentInTasks(SQLiteConnection c)
        {
            // IsColExists compares case-insensitively, so the lower-case "comment" added below
            // matches "Comment".
            if(!IsColExists("Tasks","Comment",c))
            {
                using (SQLiteCommand command = new SQLiteCommand("alter table Tasks add column comment text", c))
                {
                    command.ExecuteNonQuery();
                }
            }           
        }

        /// <summary>
        /// Adds the col color in categories.
        /// </summary>
        /// <param name="c">The c.</param>
        private static void AddColColorInCategories(SQLiteConnection c)
        {
            if (!IsColExists("Categories", "Color", c))
            {
                using (SQLiteCommand command = new SQLiteCommand("alter table Categories add column Color nvarchar (50)", c))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Removes the col user identifier in task.
        /// </summary>
        /// <param name="c">The c.</param>
        private static void RemoveColUserIdInTask(SQLiteConnection c)
        {
            if (IsColExists("Tasks", "UserId", c))
            {
                // The Column and Constraint objects are shared with the Tasks schema, not copied,
                // and neither list is changed.
                var tsTmp = VTables.FirstOrDefault(t => t.Name == "Tasks");
                Table tmpTask = new Table("Tasks_Old");
                tmpTask.Columns.AddRange(tsTmp.Columns);
                tmpTask.Constraints.AddRange(tsTmp.Constraints);

                using (SQLiteCommand command = new SQLiteCommand(tmpTask.SqlCreateTable(), c))
                {
                    command.ExecuteNonQuery();
                }

                // The table is rebuilt (create, copy, drop, rename) instead of altering Tasks in
                // place. Rows keep their Id because Id is copied explicitly.
                using (SQLiteCommand command = new SQLiteCommand("BEGIN TRANSACTION;insert into Tasks_Old select Id,TaskId,Text,Alguritem,Date,Color,IsFinished,CategoryId,NextTask from Tasks;commit;", c))
                {
                    command.ExecuteNonQuery();
                }

                using (SQLiteCommand command = new SQLiteCommand("DROP TABLE Tasks;", c))
                {
                    command.ExecuteNonQuery();
                }

                // The rename happens after the drop so the name Tasks is free again.
                using (SQLiteCommand command = new SQLiteCommand("ALTER TABLE Tasks_Old RENAME TO Tasks;", c))
                {
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Checks whether the specified table is missing.
        /// </summary>
        /// <param name="name">The table name.</param>
        /// <param name="c">The current <see cref="SQLiteConnection"/>.</param>
        /// <returns>
        ///   <c>true</c> if the specified table does not exist; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsTableMissing(string name, SQLiteConnection c)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT name FROM sqlite_master WHERE type='table' AND name=@name", c))
            {
                cmd.Parameters.AddWithValue("@name", name);
                using (var dr = cmd.ExecuteReader())
                {
                    // Any matching row means the table exists, so the first row returns false.
                    while (dr.Read())
                        return false;
                    return true;
                }
            }
        }

        /// <summary>
        /// Creates the table using the specified <paramref name="tbl"/>.
        /// </summary>
        /// <param name="tbl">The table.</param>
        /// <param name="c">The current <see cref="SQLiteConnection"/>.</param>
        private static void CreateTable(Table tbl, SQLiteConnection c)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(tbl.SqlCreateTable(), c))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Checks if table's column is already exists.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="colName">Name of the column.</param>
        /// <param name="c">The <see cref="SQLiteConnection"/> instance.</param>
        /// <returns>true if true otherwe false</returns>
        private static bool IsColExists(string tableName, string colName, SQLiteConnection c)
        {
            using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA table_info('" + (tableName ?? string.Empty).Replace("'", "''") + "');", c))
            {
                using (var dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Column 1 of table_info is the column name, compared case-insensitively.
                        if (dr[1].ToString().ToLower() == colName.ToLower()) return true;
                    }
                    return false;
                }
            }
        }

    }

    /// <summary>
    /// A class representing a single table on Database.
    /// </summary>
    public class Table
    {
        public string Name { get; set; }

        public List<Column> Columns { get; set; }

        public List<Constraint> Constraints { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public Table(string name)
        {
            Name = name;
            Columns = new List<Column>();
            Constraints = new List<Constraint>();
        }

        /// <summary>
        /// Adds the column.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        public void AddColumn(string name, string type)
        {
            Columns.Add(new Column(name, type));
        }

        /// <summary>
        /// Adds the constraint.
        /// </summary>
        /// <param name="name">The name.</param>
        public void AddConstraint(string name)
        {
            Constraints.Add(new Constraint(name));
        }

        /// <summary>
        /// Generates the create script of current table.
        /// </summary>
        /// <returns>The SQL statement that creates the table.</returns>
        public string SqlCreateTable()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CREATE TABLE '");
            sb.Append(Name);
            sb.Append("' (");

            foreach (Column col in Columns)
            {
                sb.Append(col.GetString() + ", ");
            }

            foreach (Constraint con in Constraints)
            {
                sb.Append(con.Name + ", ");
            }

            // This strips the trailing ", ". It assumes at least one column or constraint.
            // Example: "CREATE TABLE 'Settings' ('Id' INTEGER ..., 'Value' nvarchar (50))".
            sb.Remove(sb.Length - 2, 2);
            sb.Append(")");

            return sb.ToString();
        }
    }

    /// <summary>
    /// A class representing single Column of the Database Table.
    /// </summary>
    public class Column
    {

        public string Name { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Column"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        public Column(string name, string type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Gets the string.
        /// </summary>
        /// <returns></returns>
        public string GetString()
        {
            // Example: "'Name' nvarchar (50) NOT NULL".
            return "'" + Name + "' " + Type;
        }
    }
}
