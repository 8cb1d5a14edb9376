namespace Remember.Data
{
    /// <summary>
    /// A user of the program, kept in the main database.
    /// </summary>
    public class Users
    {
        public int Id { get; set; }

        public string FullName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
