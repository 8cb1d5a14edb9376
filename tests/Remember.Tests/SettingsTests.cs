/*
 * Uses a fresh database from TestDb for three checks: a scheme can be added and deleted, deleting
 * a category unlinks its studies, and a setting is added once and updated after. ResetContext
 * before each check makes it read what reached the file.
 */
using System;
using System.Linq;
using Remember.Data;
using Xunit;

namespace Remember.Tests
{
    /// <summary>
    /// Schemes, categories and settings.
    /// </summary>
    [Trait("Category", "Database")]
    public class SettingsTests
    {
        [Fact]
        public void AddAlguritem_ThenDeleteAlguritem()
        {
            TestDb.Initialize();

            Handler.AddAlguritem(new Alguritems { Name = "weekly", Pattern = "7,7", Explain = "every week", Infinate = true });
            var added = Handler.Alguritems.Single(a => a.Name == "weekly");
            Assert.Equal(new object[] { "7,7", "every week", true }, new object[] { added.Pattern, added.Explain, added.Infinate });

            Handler.DeleteAlguritem(added.Id);
            // A new context reads from the file, so the assertions see what was saved rather than
            // entities it still holds.
            Handler.ResetContext();
            // Only the two seeded schemes remain, in their order.
            Assert.Equal(new[] { "רגיל", "בודדת" }, Handler.Alguritems.Select(a => a.Name));
        }

        [Fact]
        public void DeleteCategory_LeavesItsStudiesWithoutCategory()
        {
            TestDb.Initialize();
            var category = Handler.Categories[0];
            // The second seeded scheme gives each study one review, on the day given.
            Handler.AddTasks(Handler.Alguritems[1], category, "study", DateTime.Today, null);
            Handler.AddTasks(Handler.Alguritems[1], Handler.Categories[1], "other", DateTime.Today, null);
            // The calendar has read the studies before the category is deleted.
            Assert.Equal(2, Handler.Tasks.Count);

            Handler.DeleteCategory(category.Id);

            Handler.ResetContext();
            Assert.DoesNotContain(Handler.Categories, c => c.Id == category.Id);
            var study = Handler.Tasks.Single(t => t.Text == "study");
            // The study of the deleted category keeps its row, with both CategoryId and Category
            // null.
            Assert.Null(study.CategoryId);
            Assert.Null(study.Category);
            // The other study keeps its category, which is now first, since the deleted category
            // was first.
            Assert.Equal(Handler.Categories[0].Id, Handler.Tasks.Single(t => t.Text == "other").CategoryId);
        }

        [Fact]
        public void GetSetting_MissingIsEmpty_StoredIsItsValue()
        {
            TestDb.Initialize();
            // A key that was never stored gives an empty string, not null.
            Assert.Equal("", Handler.GetSetting("ShowFinishTask"));

            // As SettingsForm saves: added the first time, updated after.
            Handler.AddSetting(new Settings { Key = "ShowFinishTask", Value = false.ToString() });
            Assert.Equal("False", Handler.GetSetting("ShowFinishTask"));
            Handler.UpdateSetting("ShowFinishTask", true.ToString());

            Handler.ResetContext();
            Assert.Equal("True", Handler.GetSetting("ShowFinishTask"));
            // The update changed the one row instead of adding a second.
            Assert.Single(Handler.Settings);
        }
    }
}
