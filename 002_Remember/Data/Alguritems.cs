namespace Remember.Data
{
    /// <summary>
    /// A repetition scheme: Pattern holds comma-separated day offsets, and an Infinate scheme
    /// repeats its last offset without end.
    /// </summary>
    public class Alguritems
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Pattern { get; set; }

        public string Explain { get; set; }

        public bool Infinate { get; set; }
    }
}
