/*
 * Acts as the single data gateway for users, settings, categories, algorithms and tasks, all
 * through one lazily created static context that every member shares. Reads return fresh lists,
 * and writes save at once. A task is a group of rows sharing one TaskId. There is one row per
 * date, made by adding an algorithm's comma-separated day offsets cumulatively to a start date.
 * For an infinite pattern, the last row carries the last offset in NextTask. Call ResetContext
 * whenever the connection should change, so the next access rebuilds the context from
 * ConnectionString.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using Remember.Data;
using Remember.General;

namespace Remember
{
    public static class Handler
    {
        /// <summary>
        /// Backing store of dbContext; it is null until first use and again after ResetContext.
        /// </summary>
        static RemContext _dbContext;
        public static string ConnectionString { get; set; }
        public static Users LogonUser { get; set; }

        static RemContext dbContext
        {
            // Built on first access from ConnectionString, or from Common.CON_STR when that is
            // null. It then stays until ResetContext, so a later ConnectionString change has no
            // effect before that.
            get => _dbContext ?? (_dbContext = new RemContext(ConnectionString ?? Common.CON_STR));
            set => _dbContext = value;
        }

        /// <summary>
        /// Each of these properties runs a new query on every read and returns entities tracked by
        /// the shared context, so edits made to them are written by the next SaveChanges.
        /// </summary>
        public static List<Users> Users => dbContext.Users.ToList();
        public static List<Settings> Settings => dbContext.Settings.ToList();
        public static List<Categories> Categories => dbContext.Categories.ToList();
        public static List<Alguritems> Alguritems => dbContext.Alguritems.ToList();
        /// <summary>
        /// Also loads each task's Category.
        /// </summary>
        public static List<Tasks> Tasks => dbContext.Tasks.Include(t => t.Category).ToList();
        /// <summary>
        /// Returns rows whose NextTask has a value, which AddTasks and ChangeTaskAlguritem set only
        /// on the last row of an infinite pattern.
        /// </summary>
        public static List<Tasks> InfinateTasks => dbContext.Tasks.Where(t => t.NextTask.HasValue).ToList();

        /// <summary>
        /// Returns the value of the first setting with this key, or an empty string when none
        /// exists; it queries twice.
        /// </summary>
        public static string GetSetting(string key) => dbContext.Settings.Any(s => s.Key == key) ? dbContext.Settings.FirstOrDefault(s => s.Key == key).Value : "";

        public static void AddCategory(Categories Category)
        {
            dbContext.Categories.Add(Category);
            dbContext.SaveChanges();
        }
        public static void AddSetting(Settings settings)
        {
            dbContext.Settings.Add(settings);
            dbContext.SaveChanges();
        }
        public static void AddAlguritem(Alguritems Alguritem)
        {
            dbContext.Alguritems.Add(Alguritem);
            dbContext.SaveChanges();
        }
        public static void AddUser(Users user)
        {
            // Replaces the plain password on the passed object itself before saving, so the
            // caller's object holds the hash afterwards.
            user.Password = Helper.HashPassword(user.Password);
            dbContext.Users.Add(user);
            dbContext.SaveChanges();
        }
        public static void AddTask(Tasks task)
        {
            dbContext.Tasks.Add(task);
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Creates one row per offset in alg.Pattern, all sharing a new TaskId and one random
        /// color; cat may be null for no category.
        /// </summary>
        public static void AddTasks(Alguritems alg, Categories cat,string text, DateTime date,string comment)
        {
            // The new group id is one above the highest existing TaskId, or 1 when there are no
            // tasks.
            int newId = Tasks.Any() ? Tasks.Max(t => t.TaskId) + 1 : 1;
            Color color = RandomColorGenerator.RandomColor();
            DateTime tDate = date;

            // Offsets accumulate: pattern "0,1,2" from day D gives rows on D, D+1 and D+3.
            string[] dates = alg.Pattern.Split(',');            
            for (int i = 0; i < dates.Length; i++)
            {
                var day = dates[i];
                tDate = tDate.AddDays(Convert.ToInt32(day));

                // On the last row of an infinite algorithm, NextTask keeps the last offset, e.g.
                // 364 for a pattern ending in 364; all other rows get null.
                dbContext.Tasks.Add(
                    new Tasks
                    {
                        Color = "#" + color.Name,
                        Date = tDate,
                        Text = text,
                        Alguritem = alg.Name,
                        CategoryId = cat?.Id,
                        NextTask = alg.Infinate && i == dates.Length - 1 ? Convert.ToInt32(day) : (int?)null,
                        TaskId = newId,
                        Comment = comment
                    });
            }

            // One SaveChanges writes the whole group.
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Rebuilds task group taskId on algorithm algId. Rows dated before today are kept, and
        /// rows from today on are replaced with the new pattern's dates, counted from the group's
        /// start date. Returns false, changing nothing, when algId matches no algorithm.
        /// </summary>
        public static bool ChangeTaskAlguritem(int taskId, int algId)
        {
            DateTime now = DateTime.Now.Date;

            var tosRemove = Tasks.Where(t => t.TaskId == taskId && t.Date >= now).ToList();
            var firstTask = Tasks.Where(t => t.TaskId == taskId).OrderBy(t => t.Date).FirstOrDefault();
            var newAlg = Alguritems.FirstOrDefault(a => a.Id == algId);
            var oldAlg = Alguritems.FirstOrDefault(a => a.Name == firstTask.Alguritem);
            if (newAlg != null)
            {
                // The start date is the first row's date minus the old pattern's first offset. For
                // example, a first row on D+2 with old pattern "2,3" gives D. Without the old
                // algorithm, the first row's date is used.
                DateTime date = oldAlg != null ? firstTask.Date.AddDays(Convert.ToInt32(oldAlg.Pattern.Split(',').First()) * -1) : firstTask.Date;
                // Kept before the removal: deleting firstTask clears its CategoryId.
                int? categoryId = firstTask.CategoryId;

                // Rows of this group dated today or later are removed; older ones remain as
                // history.
                dbContext.Tasks.RemoveRange(tosRemove);

                // Rows of the group returned by this query get the new algorithm name.
                var tasks = Tasks.Where(t => t.TaskId == taskId).ToList();
                foreach (Tasks task in tasks)
                {
                    task.Alguritem = newAlg.Name;
                }

                dbContext.SaveChanges();

                // Clears the repeat offset from a kept row, so only the rebuilt last row can carry
                // NextTask. This change is written by the SaveChanges further down.
                if (Tasks.Any(t => t.TaskId == taskId && t.NextTask.HasValue))
                {
                    var t = Tasks.First(t2 => t2.TaskId == taskId && t2.NextTask.HasValue);
                    t.NextTask = null;
                }

                string[] dates = newAlg.Pattern.Split(',');

                for (int i = 0; i < dates.Length; i++)
                {
                    var day = dates[i];
                    date = date.AddDays(Convert.ToInt32(day));

                    // Only dates from today on are added again. The exception is the last step of
                    // an infinite pattern, which is always added so the group keeps its repeating
                    // row even when its date has passed.
                    if (date >= now || (newAlg.Infinate && i == dates.Length - 1))
                    {
                        dbContext.Tasks.Add(new Tasks
                        {
                            Color = firstTask.Color,
                            Date = date,
                            Text = firstTask.Text,
                            Alguritem = newAlg.Name,
                            TaskId = taskId,
                            CategoryId = categoryId,
                            NextTask = newAlg.Infinate && i == dates.Length - 1 ? Convert.ToInt32(day) : (int?)null,
                            Comment = firstTask.Comment
                        });
                    }
                }

                dbContext.SaveChanges();

                return true;
            }

            return false;
        }


        /// <summary>
        /// Sets the repeat offset of one row by its Id, or clears it with the default null. Id must
        /// match a row, otherwise t is null when assigned.
        /// </summary>
        public static void UpdateTaskNextTask(int Id, int? nextTask = null)
        {
            var t = dbContext.Tasks.FirstOrDefault(x => x.Id == Id);
            t.NextTask = nextTask;
            dbContext.SaveChanges();
        }
        /// <summary>
        /// Applies text, category and comment to every row of the group, not just one date.
        /// </summary>
        public static void UpdateTask(int taskId, string text,int? catId,string comment)
        {
            var tasks = dbContext.Tasks.Where(t => t.TaskId == taskId).ToList();
            foreach (Tasks t in tasks)
            {
                t.Text = text;
                t.CategoryId = catId;    
                t.Comment = comment;
            }
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Changes the date of a single row by its Id; other rows of the group keep theirs.
        /// </summary>
        public static void MoveTask(int id, DateTime date)
        {
            var t = dbContext.Tasks.Where(x => x.Id == id).FirstOrDefault();
            t.Date = date;
            dbContext.SaveChanges();
        }
        /// <summary>
        /// Acts on a row Id, not a group TaskId; an unknown Id is skipped, though SaveChanges still
        /// runs.
        /// </summary>
        public static void SetTaskFinished(int taskId, bool isFinished)
        {
            var task = dbContext.Tasks.FirstOrDefault(t => t.Id == taskId);
            if (task != null) 
               task.IsFinished = isFinished;
            dbContext.SaveChanges();
        }

        public static void UpdateCategory(int Id, string name, string color)
        {
            var t = dbContext.Categories.FirstOrDefault(x => x.Id == Id);
            t.Name = name;
            t.Color = color;
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Stores the new password hashed, as AddUser does.
        /// </summary>
        public static void UpdateUserPassword(int Id, string password)
        {
            var u = dbContext.Users.FirstOrDefault(x => x.Id == Id);
            u.Password = Helper.HashPassword(password);
            dbContext.SaveChanges();
        }

        public static void UpdateSetting(string key, string value)
        {
            var t = dbContext.Settings.FirstOrDefault(x => x.Key == key);
            t.Value = value;
            dbContext.SaveChanges();
        }

        public static void DeleteAlguritem(int id)
        {
            var a = dbContext.Alguritems.FirstOrDefault(x => x.Id == id);
            dbContext.Alguritems.Remove(a);
            dbContext.SaveChanges();
        }
        public static void DeleteCategory(int id)
        {
            var a = dbContext.Categories.FirstOrDefault(x => x.Id == id);
            dbContext.Categories.Remove(a);
            dbContext.SaveChanges();
        }
        /// <summary>
        /// Deletes one row by Id, whereas DeleteTaskByTaskId below deletes the whole group.
        /// </summary>
        public static void DeleteTaskById(int id)
        {
            var a = dbContext.Tasks.FirstOrDefault(x => x.Id == id);
            dbContext.Tasks.Remove(a);
            dbContext.SaveChanges();
        }
        public static void DeleteTaskByTaskId(int taskId)
        {
            var tosRemove = dbContext.Tasks.Where(t => t.TaskId == taskId).ToList();
            dbContext.Tasks.RemoveRange(tosRemove);
            dbContext.SaveChanges();
        }

        /// <summary>
        /// Disposes and drops the shared context, so the next access creates a new one from the
        /// current ConnectionString; does nothing when none exists.
        /// </summary>
        public static void ResetContext()
        {
            if (_dbContext != null)
            {
                _dbContext.Dispose();
                _dbContext = null;
            }
        }

        /// <summary>
        /// Seeds default algorithms and categories only into empty tables, then gives a random
        /// color to any category without one. All changes are written by the single SaveChanges at
        /// the end.
        /// </summary>
        public static void InitializeDB()
        {
            if (!dbContext.Alguritems.Any())
            {
                // The first seed is infinite, so after its last offset the task repeats through
                // NextTask.
                dbContext.Alguritems.Add(new Alguritems
                {
                    Name = "רגיל",
                    Infinate = true,
                    Pattern = "0,0,0,1,0,1,2,2,2,2,4,4,5,6,14,14,15,30,45,60,75,90,135,180,364"
                });

                // The second seed has the single offset 0, giving one row on the start date.
                dbContext.Alguritems.Add(new Alguritems
                {
                    Name = "בודדת",
                    Infinate = false,
                    Pattern = "0",
                });
            }
            if (!dbContext.Categories.Any())
            {
                dbContext.Categories.Add(new Categories
                {
                    Name = "אמונה",
                    Color = "#"+ RandomColorGenerator.RandomColor().Name
                });

                dbContext.Categories.Add(new Categories
                {
                    Name = "גמרא",
                    Color = "#" + RandomColorGenerator.RandomColor().Name
                });

                dbContext.Categories.Add(new Categories
                {
                    Name = "משנה",
                    Color = "#" + RandomColorGenerator.RandomColor().Name
                });

                dbContext.Categories.Add(new Categories
                {
                    Name = "תורה",
                    Color = "#" + RandomColorGenerator.RandomColor().Name
                });

                dbContext.Categories.Add(new Categories
                {
                    Name = "נ\"ך",
                    Color = "#" + RandomColorGenerator.RandomColor().Name
                });

                dbContext.Categories.Add(new Categories
                {
                    Name = "הלכה",
                    Color = "#" + RandomColorGenerator.RandomColor().Name
                });
            }

            if (dbContext.Categories.Any(c => string.IsNullOrEmpty(c.Color)))
            {
                var cats = dbContext.Categories.Where(c => string.IsNullOrEmpty(c.Color)).ToList();
                foreach (Categories cat in cats)
                {
                    cat.Color = "#" + RandomColorGenerator.RandomColor().Name;
                    System.Threading.Thread.Sleep(20);
                }
            }
            dbContext.SaveChanges();
        }
    }
}
