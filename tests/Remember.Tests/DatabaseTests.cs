/*
 * Runs DBInitializer and Handler's user calls against real SQLite files that TestDb prepares. The
 * cases are a fresh start, an older schema upgraded in place, a new user whose password is not
 * stored as typed, and a log in. That log in moves the program to a database of the user's own,
 * while the main file keeps only the user.
 */
using System;
using System.IO;
using System.Linq;
using Remember.Data;
using Remember.General;
using Xunit;

namespace Remember.Tests
{
    /// <summary>
    /// The start, the upgrade of an older database, a new user and the log in.
    /// </summary>
    [Trait("Category", "Database")]
    public class DatabaseTests
    {
        [Fact]
        public void Initialize_NewFile_CreatesEveryTableAndSeeds()
        {
            // An empty folder makes Initialize create the file and every table, rather than
            // upgrade existing ones.
            TestDb.UseFreshFolder();

            DBInitializer.Initialize();

            var tables = TestDb.Query(TestDb.MAIN_DB, "SELECT name FROM sqlite_master WHERE type='table'");
            // Subset lets sqlite_master list further tables beside the five required, such as
            // sqlite_sequence, which AUTOINCREMENT creates.
            Assert.Subset(tables.Cast<string>().ToHashSet(), new[] { "Alguritems", "Categories", "Settings", "Users", "Tasks" }.ToHashSet());
            Assert.Equal(new[] { "רגיל", "בודדת" }, Handler.Alguritems.Select(a => a.Name));
            // The seeded schemes come in a fixed order: the first is endless and the second is
            // not.
            Assert.Equal(new[] { true, false }, Handler.Alguritems.Select(a => a.Infinate));
            Assert.Equal(new[] { "אמונה", "גמרא", "משנה", "תורה", "נ\"ך", "הלכה" }, Handler.Categories.Select(c => c.Name));
            // Each seeded colour must be "#" followed by eight lowercase hex digits.
            Assert.All(Handler.Categories, c => Assert.Matches("^#[0-9a-f]{8}$", c.Color));
        }

        [Fact]
        public void Initialize_OldDatabase_KeepsRowsAndAddsColumns()
        {
            TestDb.UseFreshFolder();
            // The old Categories table has no Color column, and the old Tasks table has UserId but
            // no Comment, so Initialize must reshape both without losing rows.
            TestDb.Query(TestDb.MAIN_DB, "CREATE TABLE Categories (Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, Name nvarchar (50) NOT NULL)");
            TestDb.Query(TestDb.MAIN_DB, "CREATE TABLE Tasks (Id INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT, TaskId INTEGER NOT NULL, Text nvarchar (500) NOT NULL, Alguritem nvarchar (500), Date datetime NOT NULL, Color nvarchar (10) NOT NULL, IsFinished bit NOT NULL, CategoryId INTEGER, NextTask INTEGER, UserId INTEGER)");
            TestDb.Query(TestDb.MAIN_DB, "INSERT INTO Categories (Id, Name) VALUES (@p0, @p1)", 5, "old category");
            // The ten values fill the ten old Tasks columns in order, ending with UserId 1.
            TestDb.Query(TestDb.MAIN_DB, "INSERT INTO Tasks VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9)",
                7, 3, "old study", "בודדת", new DateTime(2024, 1, 1, 14, 0, 0), "#ff000000", true, 5, 30, 1);

            DBInitializer.Initialize();

            var columns = TestDb.Query(TestDb.MAIN_DB, "SELECT name FROM pragma_table_info('Tasks')").Cast<string>().ToList();
            Assert.DoesNotContain("UserId", columns);
            Assert.Contains("comment", columns, StringComparer.OrdinalIgnoreCase);
            var task = Assert.Single(Handler.Tasks);
            // Id, TaskId, text, date, finished flag, category and NextTask must all come through
            // the upgrade unchanged.
            Assert.Equal(new object[] { 7, 3, "old study", new DateTime(2024, 1, 1, 14, 0, 0), true, 5, 30 },
                new object[] { task.Id, task.TaskId, task.Text, task.Date, task.IsFinished, task.CategoryId, task.NextTask });
            Assert.Equal("old category", task.Category.Name);
            var category = Assert.Single(Handler.Categories);
            Assert.Equal(5, category.Id);
            // The old category keeps its Id 5 and is given a colour of the seeded form.
            Assert.Matches("^#[0-9a-f]{8}$", category.Color);
            // Both schemes are seeded even into an upgraded database.
            Assert.Equal(2, Handler.Alguritems.Count);
        }

        [Fact]
        public void AddUser_LoginCheckAcceptsOnlyTheRightPassword()
        {
            TestDb.Initialize();

            Handler.AddUser(new Users { FullName = "דן לוי", UserName = "dan", Password = "secret" });

            // LoginForm starts on a new context of the main database.
            Handler.ResetContext();
            // The raw row must not hold the password as it was typed.
            Assert.DoesNotContain("secret", TestDb.Query(TestDb.MAIN_DB, "SELECT Password FROM Users"));
            // The check accepts only the exact password, so "Secret" fails, and an unknown user
            // name fails too.
            Assert.True(LoginCheck("dan", "secret"));
            Assert.False(LoginCheck("dan", "Secret"));
            Assert.False(LoginCheck("dana", "secret"));
        }

        /// <summary>
        /// The check of LoginForm's "כניסה" button.
        /// </summary>
        private static bool LoginCheck(string userName, string password)
        {
            // The user name must match exactly, and then Helper.VerifyPassword checks the typed
            // password against the stored form.
            return Handler.Users.Any(u => u.UserName == userName && Helper.VerifyPassword(password, u.Password));
        }

        [Fact]
        public void Login_SwitchesToTheUsersOwnDatabase()
        {
            TestDb.Initialize();
            // A user added before passwords were hashed: the log in stores the password hashed.
            TestDb.Query(TestDb.MAIN_DB, "INSERT INTO Users (FullName, UserName, Password) VALUES (@p0, @p1, @p2)", "דן לוי", "dan", "secret");

            // The row was inserted with the plain password, and the test expects VerifyPassword to
            // accept it all the same.
            Handler.LogonUser = Handler.Users.First(u => u.UserName == "dan" && Helper.VerifyPassword("secret", u.Password));
            // A password still stored as typed is written again through UpdateUserPassword.
            if (Handler.LogonUser.Password == "secret")
                Handler.UpdateUserPassword(Handler.LogonUser.Id, "secret");
            Handler.ResetContext();
            // Given a path, Initialize creates and seeds that file and points Common.DB_PATH at
            // it, so every later Handler call uses it.
            DBInitializer.Initialize("Data/" + "dan" + ".sqlite");
            Handler.AddTasks(Handler.Alguritems[1], null, "study", DateTime.Today, null);

            Assert.True(File.Exists("Data/dan.sqlite"));
            Assert.Equal("Data/dan.sqlite", Common.DB_PATH);
            // The user's database has no users but does have its own seeded schemes and
            // categories, and the new study lands there, with none in the main file.
            Assert.Empty(Handler.Users);
            Assert.Equal(2, Handler.Alguritems.Count);
            Assert.Equal(6, Handler.Categories.Count);
            Assert.Single(Handler.Tasks);
            Assert.Equal(new object[] { 0L }, TestDb.Query(TestDb.MAIN_DB, "SELECT count(*) FROM Tasks"));
            Assert.Equal(new object[] { "dan" }, TestDb.Query(TestDb.MAIN_DB, "SELECT UserName FROM Users"));
            // The main file still holds its one user, whose stored password now differs from the
            // typed one yet still verifies.
            var password = (string)Assert.Single(TestDb.Query(TestDb.MAIN_DB, "SELECT Password FROM Users"));
            Assert.NotEqual("secret", password);
            Assert.True(Helper.VerifyPassword("secret", password));
        }
    }
}
