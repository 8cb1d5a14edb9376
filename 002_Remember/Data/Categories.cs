namespace Remember.Data
{
    /// <summary>
    /// A category that studies are filed under, with its colour as a "#" hex string.
    /// </summary>
    public class Categories
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Color { get; set; }
    }
}
