using System;

namespace Remember.General
{
    /// <summary>
    /// Gives random colours for studies and categories.
    /// </summary>
    public static class RandomColorGenerator
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// Gives a random opaque colour. It is made from its channels, so its Name is the ARGB hex
        /// string, such as "ff3a7bc0".
        /// </summary>
        public static System.Drawing.Color RandomColor()
        {
            return System.Drawing.Color.FromArgb(random.Next(256), random.Next(256), random.Next(256));
        }

        /// <summary>
        /// Converts the specified colour to a WPF colour.
        /// </summary>
        public static System.Windows.Media.Color ConvertColorType(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
