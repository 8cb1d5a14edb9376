using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Remember
{
    public static class Helper
    {
        /// <summary>
        /// Returns the Hebrew date as a DateTime at 14:00. firstDay gives day 1 of the Hebrew
        /// month, and addMonth moves by Hebrew months.
        /// </summary>
        public static DateTime GetCurrentHebrewDate(bool firstDay = false, DateTime? byDate = null, int? addMonth = null)
        {
            var anyDate = byDate ?? DateTime.Today;
            var hc = new HebrewCalendar();

            var tempYear = hc.GetYear(anyDate);
            var tempMonth = hc.GetMonth(anyDate);
            var tempDay = firstDay ? 1 : hc.GetDayOfMonth(anyDate);

            // Year, month and day are read as Hebrew values because hc is passed.
            var currentHebrewDate = new DateTime(tempYear, tempMonth, tempDay, 14, 0, 0, hc);

            if (addMonth != null) currentHebrewDate = hc.AddMonths(currentHebrewDate, addMonth.Value);

            return currentHebrewDate;
        }

        /// <summary>
        /// Parts are joined with spaces, so a trailing space remains when the year is left out.
        /// </summary>
        public static string GetHebrewJewishDateString(DateTime anyDate, bool addDayOfWeek = false, bool ShowMonth = true, bool ShowYear = true, bool showDay = false)
        {
            StringBuilder sb = new StringBuilder();
            CultureInfo info = CultureInfo.CreateSpecificCulture("he-IL");
            info.DateTimeFormat.Calendar = new HebrewCalendar();
            if (addDayOfWeek) sb.Append(anyDate.ToString("dddd", info) + " ");
            if (showDay) sb.Append(anyDate.ToString("dd", info) + " ");
            if (ShowMonth) sb.Append(anyDate.ToString("MMM", info) + " ");
            if (ShowYear) sb.Append(anyDate.ToString("yyyy", info) ?? "");

            return sb.ToString();
        }

        /// <summary>
        /// Marks a hashed stored password; anything without it is compared as plain text.
        /// </summary>
        const string PASSWORD_PREFIX = "$pbkdf2$";

        /// <summary>
        /// Hashes a password with PBKDF2 and a random salt, as the Users table keeps it.
        /// </summary>
        public static string HashPassword(string password)
        {
            byte[] salt = new byte[16];
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            // Stored as the prefix, Base64 salt, "$", Base64 key. Base64 never holds '$', so
            // splitting gives exactly two parts.
            return PASSWORD_PREFIX + Convert.ToBase64String(salt) + "$" + Convert.ToBase64String(DerivePasswordKey(password, salt));
        }

        /// <summary>
        /// Checks a password against a stored one: a hash of HashPassword, or the plain text that a
        /// user added before passwords were hashed keeps until the next log in.
        /// </summary>
        public static bool VerifyPassword(string password, string stored)
        {
            if (!stored.StartsWith(PASSWORD_PREFIX)) return stored == password;
            string[] parts = stored.Substring(PASSWORD_PREFIX.Length).Split('$');
            return DerivePasswordKey(password, Convert.FromBase64String(parts[0])).SequenceEqual(Convert.FromBase64String(parts[1]));
        }

        /// <summary>
        /// The PBKDF2 key of a password and a salt, the same for hashing and checking.
        /// </summary>
        private static byte[] DerivePasswordKey(string password, byte[] salt)
        {
            // Changing the iteration count, hash or key length makes every stored hash fail to
            // verify.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, salt, 10000, HashAlgorithmName.SHA256))
                return pbkdf2.GetBytes(32);
        }
    }
}
