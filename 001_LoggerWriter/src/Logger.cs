/*
 * Appends exception reports to a text log file whose path is worked out on first use. Both Write
 * overloads write a timestamped header and then the message text through WriteToFile. WriteToFile
 * opens the file in append mode for each block, wraps the block in separator lines, and swallows
 * any failure raised there.
 */
using System;
using System.Configuration;
using System.IO;
namespace LoggerWriter
{
    public static class Logger
    {
        private const string APP_KEY = "LoggerPath";
        private const string LINE = "----------------------------------------------------------------------";
        private const string ENTER = "\n";
        private static string m_logFilePath;
        public static string LogFilePath
        {
            get
            {
                // The path is resolved once and then cached. The app setting is used when present;
                // otherwise Log\Logger.txt under the working directory is used, and its folder and
                // empty file are created.
                if (string.IsNullOrEmpty(m_logFilePath))
                {
                    m_logFilePath = ConfigurationSettings.AppSettings[APP_KEY] ?? Directory.GetCurrentDirectory() + @"\Log\Logger.txt";
                    if (!Directory.Exists(Path.GetDirectoryName(m_logFilePath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(m_logFilePath));
                    }
                    if (!File.Exists(m_logFilePath))
                        File.Create(m_logFilePath).Close();
                }
                return m_logFilePath;
            }
        }
        public static void Write(Exception ex)
        {
            WriteToFile("Exception - " + DateTime.Now + Environment.NewLine);
            // Walks the inner-exception chain, writing each level as its own block. For example,
            // an exception with one inner exception produces three blocks, counting the header.
            while (ex != null)
            {
                WriteToFile(ex.Message + Environment.NewLine + ex.TargetSite);
                ex = ex.InnerException;
            }
        }
        public static void Write(string exMsg)
        {
            WriteToFile("Exception - " + DateTime.Now + Environment.NewLine);
            WriteToFile(exMsg);
        }


        private static void WriteToFile(string message)
        {
            try
            {
                // The true argument appends rather than overwrites.
                using (var fs = new StreamWriter(LogFilePath, true))
                {

                    fs.WriteLine(LINE + Environment.NewLine);
                    fs.WriteLine(message);
                    fs.WriteLine(Environment.NewLine + LINE);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
