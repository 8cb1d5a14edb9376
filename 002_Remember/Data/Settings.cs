namespace Remember.Data
{
    /// <summary>
    /// A key and its value, such as "ShowFinishTask".
    /// </summary>
    public class Settings
    {
        public int Id { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
