/*
 * Builds studies with Handler.AddTasks on a fresh database and checks the reviews that result.
 * Their dates are running sums of the pattern offsets, each study gets one TaskId, and NextTask is
 * set only on the last review of an endless scheme. It also checks how updates, scheme changes,
 * moves, deletes, ticking and TasksForm's grouping act on those reviews.
 */
using System;
using System.Linq;
using Remember.Data;
using Xunit;

namespace Remember.Tests
{
    /// <summary>
    /// Studies and their reviews.
    /// </summary>
    [Trait("Category", "Database")]
    public class TaskTests
    {
        /// <summary>
        /// A fixed start at 14:00, the hour at which Helper.GetCurrentHebrewDate gives its dates.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2025, 3, 10, 14, 0, 0);

        /// <summary>
        /// Adds a scheme as AddAlguritem does and gives it back as stored.
        /// </summary>
        private static Alguritems AddScheme(string name, string pattern, bool infinate)
        {
            Handler.AddAlguritem(new Alguritems { Name = name, Pattern = pattern, Explain = "", Infinate = infinate });
            // Single needs the name to be unique among the schemes.
            return Handler.Alguritems.Single(a => a.Name == name);
        }

        private static Tasks[] StudyByText(string text)
        {
            // Ordering by date puts the reviews in scheme order.
            return Handler.Tasks.Where(t => t.Text == text).OrderBy(t => t.Date).ToArray();
        }

        [Fact]
        public void AddTasks_DatesAreTheRunningSumWithOneNewTaskId()
        {
            TestDb.Initialize();
            var endless = AddScheme("endless", "1,2,1", true);
            var category = Handler.Categories[2];

            Handler.AddTasks(endless, category, "first", Start, "note");
            Handler.AddTasks(Handler.Alguritems.Single(a => a.Name == "בודדת"), null, "second", Start, null);

            var first = StudyByText("first");
            // Offsets 1,2,1 add up: start+1, then +2 gives +3, then +1 gives +4.
            Assert.Equal(new[] { Start.AddDays(1), Start.AddDays(3), Start.AddDays(4) }, first.Select(t => t.Date));
            // Only the last review of an endless scheme carries the chain on, even when an earlier
            // offset equals the last.
            Assert.Equal(new int?[] { null, null, 1 }, first.Select(t => t.NextTask));
            // Every review shares the study's TaskId, category, comment, scheme name and one
            // colour.
            Assert.All(first, t => Assert.Equal(new object[] { first[0].TaskId, category.Id, "note", "endless", first[0].Color },
                new object[] { t.TaskId, t.CategoryId, t.Comment, t.Alguritem, t.Color }));
            Assert.Matches("^#[0-9a-f]{8}$", first[0].Color);

            var second = Assert.Single(StudyByText("second"));
            // The next study takes the next TaskId.
            Assert.Equal(first[0].TaskId + 1, second.TaskId);
            // The single scheme puts its one review on the start day itself, with no chain, and
            // passing null leaves it without a category.
            Assert.Equal(Start, second.Date);
            Assert.Null(second.NextTask);
            Assert.Null(second.CategoryId);
        }

        [Fact]
        public void UpdateTaskNextTask_ClearsTheChainOfTheCopiedReview()
        {
            TestDb.Initialize();
            Handler.AddTasks(AddScheme("weekly", "0,7", true), null, "study", Start, null);
            // Pattern 0,7 gives reviews at start and start+7, and only the second carries NextTask
            // 7.
            var last = Assert.Single(Handler.InfinateTasks);

            // As Calendar.AddNextTask copies the review one interval ahead.
            Handler.AddTask(new Tasks { Color = last.Color, Date = last.Date.AddDays(last.NextTask.Value), Text = last.Text, Alguritem = last.Alguritem, TaskId = last.TaskId, NextTask = last.NextTask });
            // After the copy at start+14 is added, NextTask is cleared on the old review, so only
            // the copy ends the chain.
            Handler.UpdateTaskNextTask(last.Id);

            Handler.ResetContext();
            var chain = Assert.Single(Handler.InfinateTasks);
            Assert.Equal(Start.AddDays(14), chain.Date);
            Assert.Equal(7, chain.NextTask);
            // The old review stays in place, without NextTask.
            Assert.Null(Handler.Tasks.Single(t => t.Id == last.Id).NextTask);
        }

        [Fact]
        public void UpdateTask_ChangesEveryReviewOfTheStudyOnly()
        {
            TestDb.Initialize();
            var scheme = AddScheme("three", "0,1,1", false);
            Handler.AddTasks(scheme, Handler.Categories[0], "first", Start, "old");
            Handler.AddTasks(scheme, Handler.Categories[0], "second", Start, "old");
            var category = Handler.Categories[1];

            // UpdateTask takes a TaskId, so all three reviews of "first" change, while "second",
            // which has its own TaskId, keeps its values.
            Handler.UpdateTask(StudyByText("first")[0].TaskId, "renamed", category.Id, "new");

            Handler.ResetContext();
            var renamed = StudyByText("renamed");
            Assert.Equal(3, renamed.Length);
            Assert.All(renamed, t => Assert.Equal(new object[] { category.Id, "new" }, new object[] { t.CategoryId, t.Comment }));
            Assert.All(StudyByText("second"), t => Assert.Equal(new object[] { Handler.Categories[0].Id, "old" }, new object[] { t.CategoryId, t.Comment }));
        }

        [Fact]
        public void ChangeTaskAlguritem_ReplacesFutureReviewsFromTheOriginalStart()
        {
            TestDb.Initialize();
            // The scheme change divides the reviews at today, so every date here hangs on today at
            // 14:00.
            DateTime today = DateTime.Today.AddHours(14);
            var newScheme = AddScheme("new", "0,3,3,3", false);
            // The first review falls two days after the start, today - 5.
            Handler.AddTasks(AddScheme("ends past", "2,1,1", true), null, "past", today.AddDays(-5), null);
            // "past" has reviews at today-3, -2 and -1, all behind today, and "ahead" adds one at
            // today+2.
            Handler.AddTasks(AddScheme("ends ahead", "2,1,1,3", true), null, "ahead", today.AddDays(-5), null);
            int pastId = StudyByText("past")[0].TaskId;
            int aheadId = StudyByText("ahead")[0].TaskId;
            // Its first review is today, so the change removes it too.
            var category = Handler.Categories[0];
            Handler.AddTasks(AddScheme("from today", "0,1", false), category, "today", today, null);
            int todayId = StudyByText("today")[0].TaskId;
            // The single scheme gives "to endless" one review, at today-10.
            Handler.AddTasks(Handler.Alguritems.Single(a => a.Name == "בודדת"), null, "to endless", today.AddDays(-10), null);
            int toEndlessId = StudyByText("to endless")[0].TaskId;

            // An unknown scheme Id returns false and leaves the three reviews as they were.
            Assert.False(Handler.ChangeTaskAlguritem(pastId, 9999));
            Assert.Equal(3, StudyByText("past").Length);

            Assert.True(Handler.ChangeTaskAlguritem(pastId, newScheme.Id));
            Assert.True(Handler.ChangeTaskAlguritem(aheadId, newScheme.Id));
            Assert.True(Handler.ChangeTaskAlguritem(todayId, newScheme.Id));
            Assert.True(Handler.ChangeTaskAlguritem(toEndlessId, AddScheme("endless", "1,3,1", true).Id));

            Handler.ResetContext();
            // The past reviews -3, -2 and -1 stay. Pattern 0,3,3,3 from the first start, today-5,
            // gives -5, -2, +1 and +4, of which only +1 and +4 are added, and the old +2 of
            // "ahead" is gone.
            var expected = new[] { -3, -2, -1, 1, 4 }.Select(d => today.AddDays(d));
            foreach (var study in new[] { StudyByText("past"), StudyByText("ahead") })
            {
                Assert.Equal(expected, study.Select(t => t.Date));
                Assert.All(study, t => Assert.Equal("new", t.Alguritem));
                // The new scheme is not endless, so no review carries NextTask, and every review
                // keeps its study's TaskId.
                Assert.All(study, t => Assert.Null(t.NextTask));
                Assert.Single(study.Select(t => t.TaskId).Distinct());
            }
            var fromToday = StudyByText("today");
            // "today" had its first review today, so all of it is replaced: 0,3,3,3 from today
            // gives 0, 3, 6 and 9, and the category stays.
            Assert.Equal(new[] { 0, 3, 6, 9 }.Select(d => today.AddDays(d)), fromToday.Select(t => t.Date));
            Assert.All(fromToday, t => Assert.Equal(category.Id, t.CategoryId));
            // Of the past reviews of an endless scheme only the last is added, to carry the chain on,
            // even when an earlier offset equals the last.
            var toEndless = StudyByText("to endless");
            // The review at -10 stays. Pattern 1,3,1 from -10 gives -9, -6 and -5, all past, so
            // only -5 is added, with NextTask 1.
            Assert.Equal(new[] { -10, -5 }.Select(d => today.AddDays(d)), toEndless.Select(t => t.Date));
            Assert.Equal(new int?[] { null, 1 }, toEndless.Select(t => t.NextTask));
        }

        [Fact]
        public void MoveTask_SetsTheNewDate()
        {
            TestDb.Initialize();
            Handler.AddTasks(AddScheme("three", "0,1,1", false), null, "study", Start, null);
            var review = StudyByText("study")[1];

            // Only the second review, at start+1, moves, four days back to start-3.
            Handler.MoveTask(review.Id, review.Date.AddDays(-4));

            Handler.ResetContext();
            // Offsets 0,1,1 gave start, start+1 and start+2, so after the move the dates in order
            // are start-3, start and start+2.
            Assert.Equal(new[] { Start.AddDays(-3), Start, Start.AddDays(2) }, StudyByText("study").Select(t => t.Date));
        }

        [Fact]
        public void Delete_OneReviewOrTheWholeStudy()
        {
            TestDb.Initialize();
            var scheme = AddScheme("three", "0,1,1", false);
            Handler.AddTasks(scheme, null, "first", Start, null);
            Handler.AddTasks(scheme, null, "second", Start, null);
            var first = StudyByText("first");

            // Deleting by Id removes only that review.
            Handler.DeleteTaskById(first[1].Id);
            Assert.Equal(new[] { first[0].Id, first[2].Id }, StudyByText("first").Select(t => t.Id));

            // Deleting by TaskId removes every review of "first", while the three reviews of
            // "second" stay.
            Handler.DeleteTaskByTaskId(first[0].TaskId);
            Handler.ResetContext();
            Assert.Empty(StudyByText("first"));
            Assert.Equal(3, StudyByText("second").Length);
        }

        [Fact]
        public void SetTaskFinished_TicksAndClearsOneReview()
        {
            TestDb.Initialize();
            Handler.AddTasks(AddScheme("three", "0,1,1", false), null, "study", Start, null);
            var study = StudyByText("study");

            Handler.SetTaskFinished(study[0].Id, true);
            Handler.SetTaskFinished(study[1].Id, true);
            Handler.SetTaskFinished(study[1].Id, false);
            // An unknown review changes nothing.
            Handler.SetTaskFinished(9999, true);

            Handler.ResetContext();
            // Ticks belong to single reviews: the first stays ticked, the second was cleared
            // again, and the third was never ticked.
            Assert.Equal(new[] { true, false, false }, StudyByText("study").Select(t => t.IsFinished));
        }

        [Fact]
        public void GroupTask_CountsReviewsOfEachStudy()
        {
            TestDb.Initialize();
            Handler.AddTasks(AddScheme("three", "0,1,1", false), null, "finite", Start, null);
            Handler.AddTasks(AddScheme("endless", "0,7", true), null, "endless", Start, null);
            Handler.SetTaskFinished(StudyByText("finite")[2].Id, true);

            // As TasksForm lists the studies.
            var groups = Handler.Tasks.GroupBy(t => t.TaskId).Select(g => new GroupTask { Tasks = g.ToList() }).ToList();

            // Groups come in the order their TaskId is first met, so "finite" comes before
            // "endless".
            Assert.Equal(new[] { "finite", "endless" }, groups.Select(g => g.Task.Text));
            // An endless study reports a count of -1 rather than its number of reviews, while
            // "finite" reports its 3.
            Assert.Equal(new[] { 3, -1 }, groups.Select(g => g.Count));
            // FinishedCount counts the ticked reviews, which is one in "finite" and none in
            // "endless".
            Assert.Equal(new[] { 1, 0 }, groups.Select(g => g.FinishedCount));
        }
    }
}
