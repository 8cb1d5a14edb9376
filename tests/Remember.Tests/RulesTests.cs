/*
 * Checks the parts that need no database. These are Helper's Hebrew dates, the CREATE TABLE text
 * that Table builds, Day's grouping and its notifications, and Logger writing a whole exception
 * chain to a file under the current directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LoggerWriter;
using Remember.Data;
using Xunit;

namespace Remember.Tests
{
    /// <summary>
    /// The rules that need no database: the Hebrew month, the table script, the day's groups and
    /// the log.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void GetCurrentHebrewDate_FirstDayAndAddedMonth()
        {
            // 20 October 2024 is 18 Tishrei 5785; 1 Tishrei was 3 October, 1 Cheshvan is 2 November
            // and 18 Elul 5784 was 21 September.
            var date = new DateTime(2024, 10, 20);

            // Every date returned is set to 14:00. With false the day itself is kept, and with
            // true the first day of its Hebrew month is given.
            Assert.Equal(new DateTime(2024, 10, 20, 14, 0, 0), Helper.GetCurrentHebrewDate(false, date));
            Assert.Equal(new DateTime(2024, 10, 3, 14, 0, 0), Helper.GetCurrentHebrewDate(true, date));
            // The third argument moves by Hebrew months: +1 from 18 Tishrei, asking for the first
            // day, gives 1 Cheshvan, and -1 without it gives 18 Elul.
            Assert.Equal(new DateTime(2024, 11, 2, 14, 0, 0), Helper.GetCurrentHebrewDate(true, date, 1));
            Assert.Equal(new DateTime(2024, 9, 21, 14, 0, 0), Helper.GetCurrentHebrewDate(false, date, -1));
            // With no arguments the helper works on today.
            Assert.Equal(DateTime.Today.AddHours(14), Helper.GetCurrentHebrewDate());
        }

        [Fact]
        public void GetHebrewJewishDateString_YearShowsTheYearOnly()
        {
            // With ShowMonth false only the Hebrew year's letters are returned.
            Assert.Equal("תשפ\"ה", Helper.GetHebrewJewishDateString(new DateTime(2024, 10, 20), ShowMonth: false));
        }

        [Fact]
        public void SqlCreateTable_ListsColumnsThenConstraints()
        {
            var table = new Table("Notes");
            table.AddColumn("Id", "INTEGER NOT NULL PRIMARY KEY");
            table.AddColumn("CategoryId", "INTEGER");
            table.AddConstraint("CONSTRAINT `FK` FOREIGN KEY(`CategoryId`) REFERENCES `Categories`(`Id`)");

            // Names are single-quoted and joined by ", " in the order added, and the constraints
            // follow all the columns, word for word.
            Assert.Equal("CREATE TABLE 'Notes' ('Id' INTEGER NOT NULL PRIMARY KEY, 'CategoryId' INTEGER, CONSTRAINT `FK` FOREIGN KEY(`CategoryId`) REFERENCES `Categories`(`Id`))",
                table.SqlCreateTable());
        }

        [Fact]
        public void Day_GroupsItsStudiesAndRedrawsOnTheSameList()
        {
            var tasks = new List<Tasks>
            {
                new Tasks { Id = 1, TaskId = 4, Text = "a" },
                new Tasks { Id = 2, TaskId = 9, Text = "b" },
                new Tasks { Id = 3, TaskId = 4, Text = "a" },
            };
            var day = new Day { Tasks = tasks };
            var changed = new List<string>();
            day.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // TaskId 4 has reviews 1 and 3, so its item shows review 1 with count 2; TaskId 9
            // gives review 2 with count 1.
            Assert.Equal(new[] { "1*2", "2*1" }, day.DayTasks.Select(d => d.Task.Id + "*" + d.Count));
            // MainWindow assigns the clicked day's list to itself to redraw it.
            day.Tasks = day.Tasks;
            // Assigning the same list still raises both names, Tasks and then DayTasks.
            Assert.Equal(new[] { "Tasks", "DayTasks" }, changed);
        }

        [Fact]
        public void LoggerWrite_WritesEveryInnerException()
        {
            string dir = Path.Combine(Path.GetTempPath(), "remember-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The log path is relative, so the current directory is set to a new temporary folder
            // for each run.
            Directory.SetCurrentDirectory(dir);

            Logger.Write(new InvalidOperationException("outer", new ArgumentException("middle", new IOException("root"))));

            // The path comes from the LoggerPath app setting of the test project.
            Assert.Equal("Log/Logger.txt", Logger.LogFilePath);
            string log = File.ReadAllText(Path.Combine(dir, "Log", "Logger.txt"));
            // (?s) lets "." match line breaks, so the three messages may sit on separate lines but
            // must appear from outer to root.
            Assert.Matches("(?s)Exception - .*outer.*middle.*root", log);
        }
    }
}
