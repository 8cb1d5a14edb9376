using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SQLite;

namespace Remember.Data
{
    /// <summary>
    /// The context of one SQLite database. DBInitializer owns the schema, so no initializer runs.
    /// </summary>
    [DbConfigurationType(typeof(RemConfiguration))]
    public class RemContext : DbContext
    {
        static RemContext()
        {
            Database.SetInitializer<RemContext>(null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RemContext"/> class.
        /// </summary>
        /// <param name="connectionString">The SQLite connection string.</param>
        public RemContext(string connectionString)
            : base(new SQLiteConnection(connectionString), true)
        {
        }

        public DbSet<Users> Users { get; set; }

        public DbSet<Settings> Settings { get; set; }

        public DbSet<Categories> Categories { get; set; }

        public DbSet<Alguritems> Alguritems { get; set; }

        public DbSet<Tasks> Tasks { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Table names are the class names.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
    }
}
